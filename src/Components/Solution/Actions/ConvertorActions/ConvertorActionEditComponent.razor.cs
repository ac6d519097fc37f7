using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ConvertorActions;

/// <summary>
/// Edits a conversion: the variable read and the variables it is converted to, each with its new type.
/// </summary>
public partial class ConvertorActionEditComponent : PelvevanSolutionComponentBase
{
    [Inject] private IActionEditService actionEditService { get; set; } = null!;

    [Parameter] public ConvertorAction ConvertorAction { get; set; } = null!;

    private string SourceVariableId => ConvertorAction.IncomingVariableMeta?.FirstOrDefault()?.ID;

    /// <summary>
    /// The chosen variable becomes the action's incoming variable; a converted variable of the
    /// same name is added when there is none yet, for its new type to be chosen.
    /// </summary>
    private void SelectSource(string id)
    {
        var source = ConvertorAction.GetActionVariables(ConvertorAction, false).FirstOrDefault(x => x.ID == id);
        ConvertorAction.IncomingVariableMeta = source == null ? new List<ActionVariableMeta>() : new List<ActionVariableMeta> { source };
        if (source != null && !(ConvertorAction.LocalVariablesMeta ??= new()).Any(x => x.Variable == source.Name))
        {
            ConvertorAction.LocalVariablesMeta.Add(new ActionVariableMeta(ConvertorAction) { Name = source.Name + "Converted", Variable = source.Name, Type = ActionVariableTypes.String });
        }
    }

    protected override void OnParametersSet()
    {
    }
}
