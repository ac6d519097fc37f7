namespace Pelvevan.Models.Actions.Graph;

/// <summary>
/// A node of the action graph editor: an identity, a name and a place on the canvas.
/// </summary>
public interface INodeGraph
{
    /// <summary>The node's id on the canvas (the element id the link drawing script uses).</summary>
    string Id { get; }

    string Name { get; set; }

    GraphPosition Position { get; set; }
}
