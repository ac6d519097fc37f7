// Stand-in for Syncfusion Blazor's SfGrid (Syncfusion.Blazor.Grids), made for this project.
// A plain-HTML table of the DataSource rows and the GridColumns columns, with row selection
// (click, or the CheckBox column), toolbar search over GridSearchSettings.Fields and sorting by a
// column's Field.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Grids;

public class SfGrid<TValue> : ComponentBase, IGrid
{
    /// <summary>
    /// Rows are told apart by reference here, so a selected row stays selected only while the same
    /// object is in the DataSource. Syncfusion's PersistSelection instead matches rows by the
    /// IsPrimaryKey column, which keeps an equal row from a reloaded DataSource selected.
    /// </summary>
    private readonly HashSet<object> selected = new(ReferenceEqualityComparer.Instance);
    private readonly HashSet<GridColumn> headerColumns = new();
    private RenderFragment columns;
    private GridSelectionSettings selectionSettings;
    private GridSearchSettings searchSettings;
    private RenderHost host;
    private IEnumerable<TValue> lastDataSource;
    private string searchText = string.Empty;

    [Parameter] public IEnumerable<TValue> DataSource { get; set; }
    [Parameter] public bool AllowSelection { get; set; } = true;
    [Parameter] public bool AllowSorting { get; set; }
    [Parameter] public List<string> Toolbar { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    private string sortField;
    private bool sortDescending;

    string IGrid.SortField => sortField;
    bool IGrid.SortDescending => sortDescending;

    private bool PersistSelection => selectionSettings?.PersistSelection ?? false;

    /// <summary>The selected rows that are still in the DataSource, in its order.</summary>
    public Task<List<TValue>> GetSelectedRecordsAsync() =>
        Task.FromResult((DataSource ?? Enumerable.Empty<TValue>()).Where(row => selected.Contains(row)).ToList());

    /// <summary>Redraws the grid from its DataSource; resetState also clears search, sorting and selection.</summary>
    public Task Refresh(bool resetState = false) => InvokeAsync(() =>
    {
        if (resetState)
        {
            searchText = string.Empty;
            sortField = null;
            sortDescending = false;
            selected.Clear();
        }
        StateHasChanged();
    });

    void IGrid.SetColumns(RenderFragment value) { columns = value; host?.Refresh(); }
    void IGrid.SetSelectionSettings(GridSelectionSettings value) => selectionSettings = value;
    void IGrid.SetSearchSettings(GridSearchSettings value) => searchSettings = value;
    void IGrid.AddHeaderColumn(GridColumn column) => headerColumns.Add(column);
    void IGrid.RemoveHeaderColumn(GridColumn column) => headerColumns.Remove(column);
    bool IGrid.IsSelected(object row) => selected.Contains(row);
    bool IGrid.AllRowsSelected
    {
        get
        {
            var rows = View();
            return rows.Count > 0 && rows.All(row => selected.Contains(row));
        }
    }

    void IGrid.ToggleRow(object row)
    {
        if (AllowSelection && !selected.Remove(row))
        {
            selected.Add(row);
        }
    }

    void IGrid.ToggleAllRows()
    {
        if (!AllowSelection)
        {
            return;
        }
        var rows = View();
        if (rows.Count > 0 && rows.All(row => selected.Contains(row)))
        {
            rows.ForEach(row => selected.Remove(row));
        }
        else
        {
            rows.ForEach(row => selected.Add(row));
        }
    }

    void IGrid.SortBy(string field)
    {
        if (sortField != field)
        {
            sortField = field;
            sortDescending = false;
        }
        else if (!sortDescending)
        {
            sortDescending = true;
        }
        else
        {
            sortField = null;
            sortDescending = false;
        }
        if (!PersistSelection)
        {
            selected.Clear();
        }
    }

    protected override void OnParametersSet()
    {
        if (!ReferenceEquals(lastDataSource, DataSource))
        {
            lastDataSource = DataSource;
            if (!PersistSelection)
            {
                selected.Clear();
            }
        }
    }

    private void Search(ChangeEventArgs args)
    {
        searchText = args.Value?.ToString() ?? string.Empty;
        if (!PersistSelection)
        {
            selected.Clear();
        }
    }

    private void RowClicked(TValue row)
    {
        if (!AllowSelection)
        {
            return;
        }
        if (headerColumns.Any(column => column.Type == ColumnType.CheckBox))
        {
            // With a check box column, a row click toggles that row and keeps the others.
            ((IGrid)this).ToggleRow(row);
            return;
        }
        var wasSelected = selected.Contains(row);
        selected.Clear();
        if (!wasSelected || !(selectionSettings?.EnableToggle ?? true))
        {
            selected.Add(row);
        }
    }

    /// <summary>The rows shown: the DataSource filtered by the search text and sorted.</summary>
    private List<TValue> View()
    {
        IEnumerable<TValue> rows = DataSource ?? Enumerable.Empty<TValue>();
        if (!string.IsNullOrWhiteSpace(searchText))
        {
            var fields = searchSettings?.Fields
                ?? headerColumns.Where(column => !string.IsNullOrEmpty(column.Field) && column.Type != ColumnType.CheckBox)
                    .Select(column => column.Field).ToArray();
            var text = searchText.Trim();
            rows = rows.Where(row => fields.Any(field =>
                Convert.ToString(GridColumn.ReadField(row, field))?.Contains(text, StringComparison.OrdinalIgnoreCase) == true));
        }
        if (!string.IsNullOrEmpty(sortField))
        {
            var comparer = Comparer<object>.Create(CompareValues);
            rows = sortDescending
                ? rows.OrderByDescending(row => GridColumn.ReadField(row, sortField), comparer)
                : rows.OrderBy(row => GridColumn.ReadField(row, sortField), comparer);
        }
        return rows.ToList();
    }

    private static int CompareValues(object left, object right)
    {
        if (left == null || right == null)
        {
            return left == null ? (right == null ? 0 : -1) : 1;
        }
        if (left.GetType() == right.GetType() && left is IComparable comparable)
        {
            return comparable.CompareTo(right);
        }
        return string.Compare(left.ToString(), right.ToString(), StringComparison.CurrentCultureIgnoreCase);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // GridColumns, GridSelectionSettings and GridSearchSettings register; nothing visible.
        builder.OpenComponent<CascadingValue<IGrid>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();

        builder.OpenComponent<RenderHost>(4);
        builder.AddComponentParameter(5, "Content", (RenderFragment)BuildGrid);
        builder.AddComponentReferenceCapture(6, value => host = (RenderHost)value);
        builder.CloseComponent();
    }

    private void BuildGrid(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "e-control e-grid");

        if (Toolbar != null && Toolbar.Any(item => string.Equals(item, "Search", StringComparison.OrdinalIgnoreCase)))
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "e-toolbar");
            builder.AddAttribute(4, "style", "display:flex;justify-content:flex-end;padding:6px 0;");
            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "type", "search");
            builder.AddAttribute(7, "class", "e-input e-search");
            builder.AddAttribute(8, "placeholder", "Search");
            builder.AddAttribute(9, "value", searchText);
            builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Search));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(11, "table");
        builder.AddAttribute(12, "class", "e-table");
        builder.AddAttribute(13, "style", "width:100%;border-collapse:collapse;");

        builder.OpenElement(14, "thead");
        builder.OpenElement(15, "tr");
        builder.AddAttribute(16, "class", "e-columnheader");
        builder.AddContent(17, Columns(new GridCell(this, null, true)));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(18, "tbody");
        var rows = View();
        foreach (var row in rows)
        {
            var isSelected = selected.Contains(row);
            builder.OpenElement(19, "tr");
            builder.SetKey(row);
            builder.AddAttribute(20, "class", "e-row" + (isSelected ? " e-selectionbackground e-active" : ""));
            builder.AddAttribute(21, "aria-selected", isSelected ? "true" : "false");
            if (isSelected)
            {
                builder.AddAttribute(22, "style", "background:#e3f2fd;");
            }
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RowClicked(row)));
            builder.AddContent(24, Columns(new GridCell(this, row, false)));
            builder.CloseElement();
        }
        if (rows.Count == 0)
        {
            builder.OpenElement(25, "tr");
            builder.AddAttribute(26, "class", "e-emptyrow");
            builder.OpenElement(27, "td");
            builder.AddAttribute(28, "colspan", Math.Max(1, headerColumns.Count));
            builder.AddAttribute(29, "style", "padding:6px 8px;");
            builder.AddContent(30, "No records to display");
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>The GridColumns content drawn for the header row or for one data row.</summary>
    private RenderFragment Columns(GridCell cell) => builder =>
    {
        builder.OpenComponent<CascadingValue<GridCell>>(0);
        builder.AddComponentParameter(1, "Value", cell);
        builder.AddComponentParameter(2, "ChildContent", columns);
        builder.CloseComponent();
    };
}
