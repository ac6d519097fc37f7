/*
 * Routed editor page that looks up a solution by its route id and loads the building edit model
 * from that solution's configurations. The lookup runs on a thread-pool thread through Task.Run,
 * so each re-render is queued back through InvokeAsync. The page subscribes to the app-state
 * reload event while loading and unsubscribes in Dispose. When that event fires, only the solution
 * is fetched again.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel.Buildings;

namespace Pelvevan.Blazor.Editor.Components.Pages;

[Layout(typeof(EditorMainLayout))]
[Route("/Editor/{SolutionId}/Buildings")]
[Route("/Editor/{SolutionId}/Buildings/{BuildingSection}")]
public partial class BuildingsPage: PelvevanSolutionComponentBase, IDisposable
{
    [Parameter] public string? SolutionId { get; set; }
    [Parameter] public string BuildingSection { get; set; }

    [Inject] private IEditorAppState appState { get; set; }
    [Inject] private ISolutionService solutionService { get; set; }
    [Inject] private IEditorService editorService { get; set; }

    private string? error;
    private string? loadedSolutionId;

    public BuildingEditModel BuildingEditModel { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        await Task.Run(LoadBuilding);
    }

    private void LoadBuilding()
    {
        Solution = solutionService.GetSolutionById(SolutionId);
        // Removing the handler before adding it keeps a single subscription, because parameters
        // are set again on every route change.
        appState.OnApplicationReload -= OnApplicationReload;
        appState.OnApplicationReload += OnApplicationReload;
        if (Solution == null)
        {
            error = "Solution not found!";
        }

        // The model is fetched only on first load or when SolutionId changes, so switching
        // BuildingSection keeps the current model instance.
        if (BuildingEditModel == null || loadedSolutionId != SolutionId)
        {
            BuildingEditModel = solutionService.GetSolutionConfigurations(Solution)?.Building;
            loadedSolutionId = SolutionId;
        }
        // This runs off the renderer's context, so StateHasChanged must be dispatched through
        // InvokeAsync.
        _ = InvokeAsync(StateHasChanged);
    }

    private void OnApplicationReload()
    {
        // Only Solution is fetched again here, and BuildingEditModel keeps its current instance.
        Solution = solutionService.GetSolutionById(SolutionId);
        _ = InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        appState.OnApplicationReload -= OnApplicationReload;
    }
}
