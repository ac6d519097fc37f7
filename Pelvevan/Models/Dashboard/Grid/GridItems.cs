using Pelvevan.Models.Actions;
using Pelvevan.Models.Navigation;

namespace Pelvevan.Models.Dashboard.Grid;

/// <summary>An item placed in a cell of a grid layout (row and column count from 1).</summary>
public class GridCellItem
{
    public int Row { get; set; }

    public int Column { get; set; }

    /// <summary>One of the grid item classes below.</summary>
    public object Item { get; set; }
}

/// <summary>A grid item whose data comes from a method (the item shows what the method returns).</summary>
public class GridSourceBaseItem
{
    public string Id { get; set; } = Guid.NewGuid().ToString();

    public MethodCallerAction SourceMethodAction { get; set; }
}

/// <summary>A chart of a data table the source method returns.</summary>
public class GridChartItem : GridSourceBaseItem
{
    /// <summary>The id of the returned variable (ActionVariableMeta.ID) charted.</summary>
    public string Source { get; set; }

    /// <summary>The columns along the category axis.</summary>
    public List<string> ChartCategories { get; set; } = new();

    /// <summary>The columns drawn as series.</summary>
    public List<string> ChartSeries { get; set; } = new();
}

/// <summary>A custom component with its parameters (parameter name to value).</summary>
public class GridComponentItem : GridSourceBaseItem
{
    public Dictionary<string, string> ComponentParameters { get; set; } = new();
}

/// <summary>The header bar of a grid.</summary>
public class GridHeaderBarItem : GridSourceBaseItem
{
}

/// <summary>A link (or a button) to another screen.</summary>
public class GridLinkItem
{
    /// <summary>A plain url (may hold $$variables$$).</summary>
    public string NavigationUrl { get; set; }

    public NewNavigationUrl NewNavigationUrl { get; set; }

    public bool IsButton { get; set; }

    public string ButtonStyle { get; set; }
}

/// <summary>Embedded HTML (may hold $$variables$$ and components).</summary>
public class GridEmbeddedItem
{
    public string Source { get; set; }
}

/// <summary>The business entity shown with one of its cards.</summary>
public class GridBusinessEntityItem
{
    /// <summary>The card (BeCard.ControlId) the entity is shown with.</summary>
    public string TemplateId { get; set; }

    public bool IncludeSubControllers { get; set; }
}

/// <summary>A business entity list of a controller.</summary>
public class GridBusinessEntityList
{
    public string ControllerName { get; set; }

    public string BusinessEntityListName { get; set; }
}
