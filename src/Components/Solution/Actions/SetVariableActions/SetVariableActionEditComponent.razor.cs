using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.SetVariableActions;

/// <summary>
/// Edits a set-variable step: the variables it sets (name, type and value) for the actions after it.
/// </summary>
public partial class SetVariableActionEditComponent : PelvevanSolutionComponentBase
{
    [Inject] private IActionEditService actionEditService { get; set; } = null!;

    [Parameter] public SetVariableAction SetVariableAction { get; set; } = null!;

    protected override void OnParametersSet()
    {
    }
}
