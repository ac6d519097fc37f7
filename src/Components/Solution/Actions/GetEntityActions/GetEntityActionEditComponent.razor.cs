/*
 * Keeps a get-entity action's target identifier and included sub controllers ready for editing,
 * and lists the target controller's sub controllers to choose from. LoadController fills that list
 * and, when no source is set yet, the business entity found through the controller. Choosing a
 * source clears the included sub controllers and reloads the list from TargetName.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.GetEntityActions;

/// <summary>
/// Edits a get-entity step: the controller, how the entity is found (by an identifier value or
/// by conditions) and which sub controllers' data is loaded with it.
/// </summary>
public partial class GetEntityActionEditComponent : PelvevanSolutionComponentBase
{
    [Inject] private IBusinessEntityEditService businessEntityEs { get; set; } = null!;
    [Inject] private IPelvevanControllerEditService controllerEs { get; set; } = null!;

    [Parameter] public GetEntityAction GetEntityAction { get; set; } = null!;

    private BusinessEntityEditModel SelectedSource;
    private List<string> subControllers = new();

    protected override void OnParametersSet()
    {
        GetEntityAction.TargetIdentifier ??= new();
        GetEntityAction.IncludedSubControllers ??= new();
        if (SelectedSource == null && !string.IsNullOrEmpty(GetEntityAction.TargetName))
        {
            LoadController(GetEntityAction.TargetName);
        }
    }

    private void SelectSource(BusinessEntityEditModel bse)
    {
        SelectedSource = bse;
        // Clearing first drops the sub controllers that were chosen for the previous target.
        GetEntityAction.IncludedSubControllers.Clear();
        LoadController(GetEntityAction.TargetName);
    }

    private void LoadController(string controllerName)
    {
        if (Solution == null) return;
        var controller = controllerEs.GetControllersList(Solution)?.FirstOrDefault(x => x.Name == controllerName);
        // Sub controller names come from their BusinessController, skipping empty names and
        // duplicates; an unknown controller gives an empty list.
        subControllers = controller?.SubControllers?.Select(x => x.BusinessController).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList() ?? new();
        var sbeName = controller?.PelvevanBusinessEntities?.PelvevanBusinessEntity?.Name;
        SelectedSource ??= string.IsNullOrEmpty(sbeName) ? null : businessEntityEs.Get(Solution, sbeName);
    }

    private void ToggleSubController(string name, bool include)
    {
        // The dictionary uses the name as both key and value, so including the same one twice
        // overwrites the entry instead of throwing.
        if (include) GetEntityAction.IncludedSubControllers[name] = name;
        else GetEntityAction.IncludedSubControllers.Remove(name);
    }
}
