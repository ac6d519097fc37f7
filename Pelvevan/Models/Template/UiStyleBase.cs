using System.Text;

namespace Pelvevan.Models.Template;

/// <summary>
/// The look of a card control: its flexbox placement (the bootstrap classes in
/// <see cref="Alignment"/> and <see cref="Justify"/>, <see cref="Direction"/> "h" or "v",
/// <see cref="Wrap"/>), extra classes, and margin and padding.
/// </summary>
public class UiStyleBase
{
    /// <summary>An align-items class, e.g. "align-items-center".</summary>
    public string Alignment { get; set; }

    /// <summary>A justify-content class, e.g. "justify-content-between".</summary>
    public string Justify { get; set; }

    /// <summary>"h" lays the children out in a row, "v" in a column.</summary>
    public string Direction { get; set; } = "h";

    public bool Wrap { get; set; }

    /// <summary>Extra CSS classes.</summary>
    public string Class { get; set; }

    public Spacing Margin { get; set; } = new Spacing();

    public Spacing Padding { get; set; } = new Spacing();

    /// <summary>
    /// The inline style: margin and padding when set; with <paramref name="includeFlex"/> also the
    /// flexbox direction and wrapping.
    /// </summary>
    public string GetStyleString(bool includeFlex)
    {
        var style = new StringBuilder();
        if (includeFlex)
        {
            style.Append("display:flex;");
            style.Append(Direction == "v" ? "flex-direction:column;" : "flex-direction:row;");
            style.Append(Wrap ? "flex-wrap:wrap;" : "flex-wrap:nowrap;");
        }
        if (Margin != null && Margin.IsSet)
        {
            style.Append("margin:").Append(Margin).Append(';');
        }
        if (Padding != null && Padding.IsSet)
        {
            style.Append("padding:").Append(Padding).Append(';');
        }
        return style.ToString();
    }
}
