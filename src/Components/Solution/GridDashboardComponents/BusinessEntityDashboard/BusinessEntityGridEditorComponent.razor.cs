using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.GridDashboardComponents.BusinessEntityDashboard;

/// <summary>
/// Designs the grid of a business entity dashboard: its name, business entity, grid lines and
/// the column and row tracks (added, sized and removed through the track toolbars), with a live
/// preview of the grid. A cell holds one item: an empty cell offers the item kinds, a placed item
/// is edited in its kind's popup or removed. In view mode only the preview shows, with each item's
/// kind. Save stores the layout among the solution's business entity grid layouts (replacing the
/// one with the same id).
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

    /// <summary>The item kinds a cell offers: those with an edit popup.</summary>
    private static readonly Dictionary<string, Type> Kinds = new()
    {
        ["Chart"] = typeof(GridChartItem), ["Component"] = typeof(GridComponentItem), ["Header"] = typeof(GridHeaderBarItem),
        ["Link"] = typeof(GridLinkItem), ["Embedded HTML"] = typeof(GridEmbeddedItem),
        ["Business entity"] = typeof(GridBusinessEntityItem), ["Business entity list"] = typeof(GridBusinessEntityList),
    };

    private bool popup;
    private GridCellItem editing;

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

    private static string Kind(object item) => Kinds.FirstOrDefault(x => x.Value == item?.GetType()).Key;

    private void Place(int row, int column, string kind)
    {
        if (!Kinds.TryGetValue(kind, out var type)) return;
        var cell = new GridCellItem { Row = row, Column = column, Item = Activator.CreateInstance(type) };
        GridLayout.Items.Add(cell);
        Open(cell);
    }

    private void Open(GridCellItem cell)
    {
        editing = cell;
        popup = true;
    }

    /// <summary>What the item's source method returns (the chart charts one of these).</summary>
    private List<ActionVariableMeta> ReturnVariables(object item) =>
        (item is GridSourceBaseItem { SourceMethodAction.MethodId: { } id }
            ? solutionService.GetSolutionConfigurations(Solution)?.Actions.FirstOrDefault(x => x.ActionId == id) as MethodAction
            : null)?.ReturnVariablesMeta ?? new();

    /// <summary>Keeps the items in their cells when a track is added or removed before them.</summary>
    private void ShiftItems(List<IGridTemplateModel> tracks, int after, int by)
    {
        foreach (var cell in GridLayout.Items)
        {
            if (tracks == GridLayout.Rows && cell.Row > after) cell.Row += by;
            if (tracks == GridLayout.Columns && cell.Column > after) cell.Column += by;
        }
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
            ShiftItems(tracks, after, 1);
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
        GridLayout.Items.RemoveAll(x => (tracks == GridLayout.Rows ? x.Row : x.Column) == orderNumber);
        ShiftItems(tracks, orderNumber, -1);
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
