using System.Globalization;
using Pelvevan.Models.ViewModels;

namespace Pelvevan.Models.Template;

/// <summary>
/// A CSS size: a number and its unit ("px", "%", "fr" ...). Grid tracks also use the keyword units
/// ("auto", "min-content", "max-content") that take no number, and the function units
/// ("minmax", "min", "max", "fit-content") that combine with a min and/or max size.
/// </summary>
public class Sizing
{
    public decimal Value { get; set; }

    public string Type { get; set; } = "px";

    /// <summary>The units of element sizes (width, height, spacing).</summary>
    public static List<PelvevanComboBoxModel> GetSizeTypes => new()
    {
        new PelvevanComboBoxModel("px", "px"),
        new PelvevanComboBoxModel("%", "%"),
        new PelvevanComboBoxModel("em", "em"),
        new PelvevanComboBoxModel("rem", "rem"),
        new PelvevanComboBoxModel("vw", "vw"),
        new PelvevanComboBoxModel("vh", "vh"),
    };

    /// <summary>The fixed units only (no relative units).</summary>
    public static List<PelvevanComboBoxModel> GetAbsoluteSizingTypes => new()
    {
        new PelvevanComboBoxModel("px", "px"),
        new PelvevanComboBoxModel("%", "%"),
    };

    /// <summary>The units of grid tracks; the keyword units are grouped as "AutoValue" (they take no number).</summary>
    public static List<PelvevanComboBoxModel> GetGridSizeTypes => new()
    {
        new PelvevanComboBoxModel("fr", "fr", "Value", null),
        new PelvevanComboBoxModel("px", "px", "Value", null),
        new PelvevanComboBoxModel("%", "%", "Value", null),
        new PelvevanComboBoxModel("minmax", "minmax", "Value", null),
        new PelvevanComboBoxModel("min", "min", "Value", null),
        new PelvevanComboBoxModel("max", "max", "Value", null),
        new PelvevanComboBoxModel("fit-content", "fit-content", "Value", null),
        new PelvevanComboBoxModel("auto", "auto", "AutoValue", null),
        new PelvevanComboBoxModel("min-content", "min-content", "AutoValue", null),
        new PelvevanComboBoxModel("max-content", "max-content", "AutoValue", null),
    };

    /// <summary>The CSS text: "12px", "1fr", or the keyword alone for the keyword units.</summary>
    public override string ToString()
    {
        if (Type is "auto" or "min-content" or "max-content")
        {
            return Type;
        }
        return Value.ToString(CultureInfo.InvariantCulture) + Type;
    }
}
