namespace Pelvevan.Models.Template;

/// <summary>
/// Margin or padding: one size for all sides (<see cref="All"/>, used when not 0) or one per side.
/// </summary>
public class Spacing
{
    public Sizing All { get; set; } = new Sizing();

    public Sizing Top { get; set; } = new Sizing();

    public Sizing Right { get; set; } = new Sizing();

    public Sizing Bottom { get; set; } = new Sizing();

    public Sizing Left { get; set; } = new Sizing();

    /// <summary>The CSS value: "8px" for all sides, else "top right bottom left".</summary>
    public override string ToString() => All.Value != 0
        ? All.ToString()
        : $"{Top} {Right} {Bottom} {Left}";

    /// <summary>Whether any side has a size.</summary>
    public bool IsSet => All.Value != 0 || Top.Value != 0 || Right.Value != 0 || Bottom.Value != 0 || Left.Value != 0;
}
