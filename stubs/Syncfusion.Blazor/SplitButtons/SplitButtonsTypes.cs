// Stand-in for Syncfusion Blazor (namespace Syncfusion.Blazor.SplitButtons), made for this
// project: the enum and event arguments of the split button and button group.
namespace Syncfusion.Blazor.SplitButtons;

/// <summary>Arguments of SplitButtonEvents.ItemSelected: the chosen menu item.</summary>
public class MenuEventArgs
{
    public DropDownMenuItem Item { get; set; }
}

/// <summary>Selection mode of a SfButtonGroup (unset: plain buttons that toggle on their own).</summary>
public enum SelectionMode
{
    Single
}
