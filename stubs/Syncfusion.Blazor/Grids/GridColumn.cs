// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Grids), made for this project.
// A column of SfGrid. Drawn as a header cell (HeaderText, sortable when it has a Field) and as one
// cell per row: the Template with the row, the row's Field value read by reflection, or, for
// ColumnType.CheckBox, the row's selection check box.
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Grids;

public class GridColumn : ComponentBase, IDisposable
{
    [CascadingParameter] private GridCell Cell { get; set; }

    [Parameter] public string Field { get; set; }
    [Parameter] public string HeaderText { get; set; }
    [Parameter] public string Width { get; set; }
    [Parameter] public bool AutoFit { get; set; }
    [Parameter] public TextAlign TextAlign { get; set; }
    [Parameter] public ColumnType Type { get; set; }
    [Parameter] public RenderFragment<object> Template { get; set; }

    private IGrid headerOf;

    protected override void OnParametersSet()
    {
        if (Cell is { Header: true } && headerOf != Cell.Grid)
        {
            headerOf = Cell.Grid;
            headerOf.AddHeaderColumn(this);
        }
    }

    /// <summary>The value at a property path ("Name", "Domain.OleDB.DataTableName") of a row.</summary>
    internal static object ReadField(object row, string field)
    {
        object value = row;
        foreach (var name in field.Split('.'))
        {
            if (value == null)
            {
                return null;
            }
            var property = value.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property != null)
            {
                value = property.GetValue(value);
                continue;
            }
            var member = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            value = member?.GetValue(value);
        }
        return value;
    }

    private string CellStyle()
    {
        var style = TextAlign switch
        {
            TextAlign.Right => "text-align:right;",
            TextAlign.Justify => "text-align:justify;",
            _ => "text-align:left;",
        };
        // AutoFit here only stops the cell text from wrapping. Syncfusion's column instead sizes
        // itself to its content on the first render.
        if (AutoFit)
        {
            style += "white-space:nowrap;";
        }
        else if (!string.IsNullOrEmpty(Width))
        {
            style += "width:" + (double.TryParse(Width, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? Width + "px" : Width) + ";";
        }
        return style + "padding:6px 8px;border-bottom:1px solid #dee2e6;vertical-align:middle;";
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Cell == null)
        {
            return;
        }
        var grid = Cell.Grid;
        if (Cell.Header)
        {
            var sortable = grid.AllowSorting && !string.IsNullOrEmpty(Field) && Type != ColumnType.CheckBox;
            builder.OpenElement(0, "th");
            builder.AddAttribute(1, "class", "e-headercell" + (Type == ColumnType.CheckBox ? " e-gridchkbox" : ""));
            builder.AddAttribute(2, "style", CellStyle() + (sortable ? "cursor:pointer;" : ""));
            if (Type == ColumnType.CheckBox)
            {
                builder.AddContent(3, CheckBox(grid.AllRowsSelected, EventCallback.Factory.Create<ChangeEventArgs>(grid, grid.ToggleAllRows)));
            }
            else
            {
                if (sortable)
                {
                    builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(grid, () => grid.SortBy(Field)));
                }
                builder.AddContent(5, HeaderText ?? Field);
                if (sortable && grid.SortField == Field)
                {
                    builder.AddContent(6, grid.SortDescending ? " \u25bc" : " \u25b2");
                }
            }
            builder.CloseElement();
            return;
        }

        var row = Cell.Row;
        builder.OpenElement(7, "td");
        builder.AddAttribute(8, "class", "e-rowcell" + (Type == ColumnType.CheckBox ? " e-gridchkbox" : ""));
        builder.AddAttribute(9, "style", CellStyle());
        if (Type == ColumnType.CheckBox)
        {
            builder.AddContent(10, CheckBox(grid.IsSelected(row), EventCallback.Factory.Create<ChangeEventArgs>(grid, () => grid.ToggleRow(row))));
        }
        else if (Template != null)
        {
            builder.AddContent(11, Template(row));
        }
        else if (!string.IsNullOrEmpty(Field))
        {
            // The value is written with Convert.ToString in the current culture. There is no
            // Format parameter here, unlike Syncfusion's GridColumn, which can format numbers and
            // dates per column.
            builder.AddContent(12, Convert.ToString(ReadField(row, Field), CultureInfo.CurrentCulture));
        }
        builder.CloseElement();
    }

    private static RenderFragment CheckBox(bool isChecked, EventCallback<ChangeEventArgs> onChange) => builder =>
    {
        builder.OpenElement(0, "input");
        builder.AddAttribute(1, "type", "checkbox");
        builder.AddAttribute(2, "class", "e-checkselect");
        builder.AddAttribute(3, "checked", isChecked);
        builder.AddAttribute(4, "onchange", onChange);
        // The row's own click would toggle the selection a second time.
        builder.AddEventStopPropagationAttribute(5, "onclick", true);
        builder.CloseElement();
    };

    public void Dispose() => headerOf?.RemoveHeaderColumn(this);
}
