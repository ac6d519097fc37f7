using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ConfirmActions;

/// <summary>
/// Edits a confirmation: title, message and the styles of its two buttons. Confirm continues on the first exit, discard on the second.
/// </summary>
public partial class ConfirmActionEditComponent : PelvevanSolutionComponentBase
{
    [Inject] private IActionEditService actionEditService { get; set; } = null!;

    [Parameter] public ConfirmAction ConfirmAction { get; set; } = null!;

    protected override void OnParametersSet()
    {
        // The markup binds these parameters directly, so each must exist before rendering.
        ConfirmAction.Title ??= new();
        ConfirmAction.Message ??= new();
    }
}
