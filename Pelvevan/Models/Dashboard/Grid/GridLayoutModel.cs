using System.Xml.Serialization;
using Newtonsoft.Json;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Models.Dashboard.Grid;

/// <summary>
/// A dashboard laid out on a CSS grid: its column and row tracks. Business entity dashboards name
/// their business entity; user dashboards may be shown only when a method says so
/// (<see cref="VisibleMethodAction"/>). Stored as JSON with type names (the tracks are interfaces,
/// the items of several classes).
/// </summary>
public class GridLayoutModel : BaseComponentEditModel
{
    public string Id { get; set; } = Guid.NewGuid().ToString();

    public string LayoutName { get; set; }

    /// <summary>The business entity a business entity dashboard belongs to.</summary>
    public string BusinessEntity { get; set; }

    /// <summary>Whether the editor draws the grid lines.</summary>
    public bool ShowGridLines { get; set; }

    public List<IGridTemplateModel> Columns { get; set; } = new();

    public List<IGridTemplateModel> Rows { get; set; } = new();

    /// <summary>The items placed in the grid's cells, one a cell.</summary>
    public List<GridCellItem> Items { get; set; } = new();

    /// <summary>A method whose result decides whether the dashboard shows.</summary>
    public MethodCallerAction VisibleMethodAction { get; set; }

    /// <summary>Whether the layout is ticked in a selection list (export, package); not stored.</summary>
    [JsonIgnore]
    [XmlIgnore]
    public bool IsSelected { get; set; }

}

/// <summary>The editing state of a grid layout shown in the grid editor.</summary>
public class GridEditState
{
    public GridEditState(GridLayoutModel gridLayout)
    {
        GridLayout = gridLayout;
    }

    public GridLayoutModel GridLayout { get; }
}
