/*
 * Makes sure the create form's parameter collection exists and, once a target controller is named,
 * resolves the business entity that the prefilled values refer to. The lookup goes from the
 * controller name to the controller, then to its business entity's name, then to that entity's
 * edit model.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.CreateEntityFormActions;

/// <summary>
/// Edits a create form: the controller whose form opens and the values filled in before the user sees it.
/// </summary>
public partial class CreateEntityFormActionEditPopup : PelvevanSolutionComponentBase
{
    [Inject] private IActionEditService actionEditService { get; set; } = null!;

    [Parameter] public CreateEntityFormAction CreateEntityFormAction { get; set; } = null!;

    [Inject] private IBusinessEntityEditService businessEntityEs { get; set; } = null!;
    [Inject] private IPelvevanControllerEditService controllerEs { get; set; } = null!;

    private BusinessEntityEditModel SelectedSource;

    protected override void OnParametersSet()
    {
        CreateEntityFormAction.CreateParameters ??= new();
        CreateEntityFormAction.CreateParameters.Parameters ??= new();
        // Once SelectedSource is set it is kept across parameter updates; a missing solution or an
        // unmatched controller leaves it null, so the lookup is tried again later.
        if (SelectedSource == null && !string.IsNullOrEmpty(CreateEntityFormAction.TargetName) && Solution != null)
        {
            var controller = controllerEs.GetControllersList(Solution)?.FirstOrDefault(x => x.Name == CreateEntityFormAction.TargetName);
            var sbeName = controller?.PelvevanBusinessEntities?.PelvevanBusinessEntity?.Name;
            SelectedSource = string.IsNullOrEmpty(sbeName) ? null : businessEntityEs.Get(Solution, sbeName);
        }
    }
}
