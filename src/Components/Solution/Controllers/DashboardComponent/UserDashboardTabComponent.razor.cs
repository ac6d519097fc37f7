/*
 * Shows the solution's user dashboard layouts from a list loaded from the solution configurations
 * each time parameters are set. Delete asks the browser for confirmation, then loads the
 * configurations again, removes the layout with the same Id, saves them, and then drops the layout
 * from the shown list.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.DashboardComponent;

/// <summary>
/// Lists the solution's user dashboards, each opening in the dashboard designer, with a link to
/// make a new one and a confirmed delete.
/// </summary>
public partial class UserDashboardTabComponent : PelvevanSolutionComponentBase
{
    [Inject] private ISolutionService solutionService { get; set; } = null!;
    [Inject] private IEditorAppState appState { get; set; } = null!;
    [Inject] private IPelvevanJsHandler jsHandler { get; set; } = null!;

    private List<GridLayoutModel> layouts = new();

    protected override void OnParametersSet()
    {
        // A null Solution, configurations or layout list gives an empty list. ToList makes a
        // separate list, so removing from it leaves the configurations untouched.
        layouts = Solution == null ? new() : solutionService.GetSolutionConfigurations(Solution)?.UserDashboardLayouts?.ToList() ?? new();
    }

    private async Task Delete(GridLayoutModel layout)
    {
        if (!await jsHandler.Confirm($"Do you confirm to delete the dashboard {layout.LayoutName}?")) return;
        var configurations = solutionService.GetSolutionConfigurations(Solution);
        // The layout is found by Id in the freshly loaded configurations, not by the object held
        // in the shown list.
        configurations.UserDashboardLayouts.Remove(configurations.UserDashboardLayouts.FirstOrDefault(x => x.Id == layout.Id));
        solutionService.SaveSolutionConfigurations(Solution, configurations);
        // The shown list is a separate copy, so it has to be updated here as well as in the saved
        // configurations.
        layouts.Remove(layout);
        appState.InvokeSuccessNotification($"Dashboard {layout.LayoutName} deleted");
    }
}
