namespace Pelvevan.Models.Actions.Graph;

/// <summary>
/// Where a node stands on the graph editor's canvas, as CSS values ("absolute", "100px" ...).
/// </summary>
public class GraphPosition
{
    public string Position { get; set; } = "absolute";

    public string Top { get; set; } = "0px";

    public string Left { get; set; } = "0px";
}
