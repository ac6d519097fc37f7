using Pelvevan.Models.Template;

namespace Pelvevan.Models.Dashboard.Grid;

/// <summary>
/// A row or column track of a grid layout: its size (with a min and max size for the "minmax",
/// "min", "max" and "fit-content" units) and its place among the tracks.
/// </summary>
public interface IGridTemplateModel
{
    Sizing Size { get; set; }

    Sizing MinSize { get; set; }

    Sizing MaxSize { get; set; }

    int OrderNumber { get; set; }
}

/// <summary>A track of a grid layout.</summary>
public class GridCellTemplateModel : IGridTemplateModel
{
    public Sizing Size { get; set; } = new Sizing();

    public Sizing MinSize { get; set; } = new Sizing();

    public Sizing MaxSize { get; set; } = new Sizing();

    public int OrderNumber { get; set; }

    /// <summary>The CSS track: "1fr", "minmax(100px, 1fr)", "fit-content(200px)" ...</summary>
    public override string ToString() => Size?.Type switch
    {
        "minmax" => $"minmax({MinSize}, {MaxSize})",
        "min" => $"min({MinSize}, {MaxSize})",
        "max" => $"max({MinSize}, {MaxSize})",
        "fit-content" => $"fit-content({MaxSize})",
        _ => Size?.ToString() ?? "1fr",
    };
}
