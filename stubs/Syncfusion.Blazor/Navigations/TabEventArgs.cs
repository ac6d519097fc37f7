// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// Event arguments of SfTab's events.
namespace Syncfusion.Blazor.Navigations;

/// <summary>TabEvents.Selected: the index of the item that has been selected.</summary>
public class SelectEventArgs
{
    public int SelectedIndex { get; set; }
}

/// <summary>TabEvents.Selecting: raised before a selection; setting Cancel keeps the current item.</summary>
public class SelectingEventArgs
{
    /// <summary>True when a swipe gesture selects; this stand-in selects only by click.</summary>
    public bool IsSwiped { get; set; }
    public bool Cancel { get; set; }
}
