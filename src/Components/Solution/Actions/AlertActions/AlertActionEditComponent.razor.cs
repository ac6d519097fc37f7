using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.AlertActions;

/// <summary>
/// Edits an alert: the title and message shown to the user, each a fixed text or a variable.
/// </summary>
public partial class AlertActionEditComponent : PelvevanSolutionComponentBase
{
    [Inject] private IActionEditService actionEditService { get; set; } = null!;

    [Parameter] public AlertAction AlertAction { get; set; } = null!;

    protected override void OnParametersSet()
    {
        // The markup binds these parameters directly, so each must exist before rendering.
        AlertAction.Title ??= new();
        AlertAction.Message ??= new();
    }
}
