// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Grids), made for this project.
// What the non-generic grid children need from SfGrid<TValue>, and the row a column is drawn for.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Grids;

internal interface IGrid
{
    bool AllowSorting { get; }
    string SortField { get; }
    bool SortDescending { get; }
    void SetColumns(RenderFragment columns);
    void SetSelectionSettings(GridSelectionSettings settings);
    void SetSearchSettings(GridSearchSettings settings);
    void AddHeaderColumn(GridColumn column);
    void RemoveHeaderColumn(GridColumn column);
    bool IsSelected(object row);
    bool AllRowsSelected { get; }
    void ToggleRow(object row);
    void ToggleAllRows();
    void SortBy(string field);
}

/// <summary>
/// Cascaded to the GridColumn components: the header row (Row null) or one data row. A new one is
/// made on every grid render, so that every cell redraws.
/// </summary>
internal sealed class GridCell(IGrid grid, object row, bool header)
{
    public IGrid Grid { get; } = grid;
    public object Row { get; } = row;
    public bool Header { get; } = header;
}
