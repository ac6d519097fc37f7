// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
namespace Syncfusion.Blazor.Navigations;

/// <summary>
/// When SfTab renders the content of its items. Left unset (0), only the selected item's content
/// is rendered.
/// </summary>
public enum ContentLoad
{
    /// <summary>Every item's content is rendered at once and kept.</summary>
    Init = 1,
    /// <summary>An item's content is rendered when first selected and then kept.</summary>
    Demand = 2,
}
