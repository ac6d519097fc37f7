// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
namespace Syncfusion.Blazor.Navigations;

/// <summary>How many SfAccordion items may be expanded at once. Left unset (0), it is Multiple.</summary>
public enum ExpandMode
{
    /// <summary>Expanding an item collapses the others.</summary>
    Single = 1,
    /// <summary>Items expand and collapse independently.</summary>
    Multiple = 2,
}
