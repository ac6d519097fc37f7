using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.GridDashboardComponents.BusinessEntityDashboard;

/// <summary>
/// Designs the grid of a business entity dashboard: its name, business entity, grid lines and
/// the column and row tracks (added, sized and removed through the track toolbars), with a live
/// preview of the grid. In view mode only the preview shows. Save stores the layout among the
/// solution's business entity grid layouts (replacing the one with the same id).
/// </summary>
public partial class BusinessEntityGridEditorComponent : PelvevanSolutionComponentBase
{
    [Inject] private ISolutionService solutionService { get; set; } = null!;
    [Inject] private IEditorAppState appState { get; set; } = null!;

    [Parameter] public GridLayoutModel GridLayout { get; set; }

    [Parameter] public GridEditState GridEditState { get; set; }

    [Parameter] public bool IsViewMode { get; set; }

    /// <summary>Names of the business entities the layout can be made for.</summary>
    [Parameter] public List<string> BSEList { get; set; }

    /// <summary>Stores among the user dashboards instead of the business entity layouts.</summary>
    [Parameter] public bool IsUserDashboard { get; set; }

    [Parameter] public EventCallback<GridLayoutModel> OnSave { get; set; }

    protected override void OnParametersSet()
    {
        if (GridLayout == null) return;
        GridLayout.Columns ??= new();
        GridLayout.Rows ??= new();
        if (GridLayout.Columns.Count == 0) GridLayout.Columns.Add(NewTrack(1));
        if (GridLayout.Rows.Count == 0) GridLayout.Rows.Add(NewTrack(1));
        Renumber(GridLayout.Columns);
        Renumber(GridLayout.Rows);
    }

    private static string Template(List<IGridTemplateModel> tracks) =>
        tracks == null || tracks.Count == 0 ? "1fr" : string.Join(" ", tracks.OrderBy(x => x.OrderNumber).Select(x => x.ToString()));

    private static GridCellTemplateModel NewTrack(int order) =>
        new() { OrderNumber = order, Size = new Pelvevan.Models.Template.Sizing { Type = "fr", Value = 1M } };

    private static void Renumber(List<IGridTemplateModel> tracks)
    {
        var order = 1;
        foreach (var track in tracks.OrderBy(x => x.OrderNumber).ToList())
        {
            track.OrderNumber = order++;
        }
        tracks.Sort((a, b) => a.OrderNumber.CompareTo(b.OrderNumber));
    }

    /// <summary>
    /// An added track (flag true) comes with the order number of the track it was added from and
    /// goes right after it; an edited track (flag false) is already in the list.
    /// </summary>
    private void UpdateTrack(List<IGridTemplateModel> tracks, KeyValuePair<IGridTemplateModel, bool> update)
    {
        if (update.Value && !tracks.Contains(update.Key))
        {
            var after = update.Key.OrderNumber;
            foreach (var track in tracks.Where(x => x.OrderNumber > after)) track.OrderNumber++;
            update.Key.OrderNumber = after + 1;
            tracks.Add(update.Key);
        }
        Renumber(tracks);
        StateHasChanged();
    }

    private void DeleteTrack(List<IGridTemplateModel> tracks, int orderNumber)
    {
        if (tracks.Count <= 1) return;
        tracks.RemoveAll(x => x.OrderNumber == orderNumber);
        Renumber(tracks);
        StateHasChanged();
    }

    private async Task Save()
    {
        if (Solution == null || GridLayout == null) return;
        if (string.IsNullOrWhiteSpace(GridLayout.LayoutName))
        {
            appState.InvokeErrorNotification("Please enter a layout name.");
            return;
        }
        var configurations = solutionService.GetSolutionConfigurations(Solution);
        var layouts = IsUserDashboard ? configurations.UserDashboardLayouts : configurations.BusinessEntityGridLayouts;
        var existing = layouts.FirstOrDefault(x => x.Id == GridLayout.Id);
        if (existing != null) layouts[layouts.IndexOf(existing)] = GridLayout;
        else layouts.Add(GridLayout);
        solutionService.SaveSolutionConfigurations(Solution, configurations);
        appState.InvokeSuccessNotification($"Dashboard {GridLayout.LayoutName} saved");
        await OnSave.InvokeAsync(GridLayout);
    }
}
