/*
 * Prepares a create-entity action for its edit form and tracks which business entity the property
 * values are set against. Each parameter set makes sure the parameter collection exists. Until a
 * source is chosen, it also resolves the source from the target controller's business entity,
 * matched by name. Parameters are added to and removed from the action's own list.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.CreateEntityActions;

/// <summary>
/// Edits an entity creation: the controller whose entity is created and the values given to its properties.
/// </summary>
public partial class CreateEntityActionEditComponent : PelvevanSolutionComponentBase
{
    [Inject] private IActionEditService actionEditService { get; set; } = null!;

    [Parameter] public CreateEntityAction CreateEntityAction { get; set; } = null!;

    [Inject] private IBusinessEntityEditService businessEntityEs { get; set; } = null!;
    [Inject] private IPelvevanControllerEditService controllerEs { get; set; } = null!;

    private Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel SelectedSource;

    private void SelectSource(Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel bse) => SelectedSource = bse;

    private void AddParameter() => CreateEntityAction.CreateParameters.Parameters.Add(new PelvevanParameter());

    private void RemoveParameter(PelvevanParameter parameter) => CreateEntityAction.CreateParameters.Parameters.Remove(parameter);

    protected override void OnParametersSet()
    {
        // The markup binds these parameters directly, so each must exist before rendering.

        CreateEntityAction.CreateParameters ??= new();
        CreateEntityAction.CreateParameters.Parameters ??= new();
        // The lookup runs only while no source is chosen, so a source picked in the form is not
        // replaced when parameters are set again.
        if (SelectedSource == null && !string.IsNullOrEmpty(CreateEntityAction.TargetName))
        {
            // Without a solution, or when no controller has the TargetName, the source stays null
            // and this lookup repeats on the next parameter set.
            var controller = Solution == null ? null : controllerEs.GetControllersList(Solution)?.FirstOrDefault(x => x.Name == CreateEntityAction.TargetName);
            var sbeName = controller?.PelvevanBusinessEntities?.PelvevanBusinessEntity?.Name;
            SelectedSource = string.IsNullOrEmpty(sbeName) ? null : businessEntityEs.Get(Solution, sbeName);
        }
    }
}
