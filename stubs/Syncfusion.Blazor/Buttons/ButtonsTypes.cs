// Stand-in for Syncfusion Blazor (namespace Syncfusion.Blazor.Buttons), made for this project:
// the enum and event arguments of the button components that the editor uses.
namespace Syncfusion.Blazor.Buttons;

/// <summary>Arguments of the check box's and switch's ValueChange: the new state.</summary>
public class ChangeEventArgs<TChecked>
{
    public TChecked Checked { get; set; }
}

/// <summary>Arguments of ChipEvents.OnDelete: the deleted chip's value (its text).</summary>
public class ChipEventArgs
{
    public string Value { get; set; }
}

/// <summary>Where the floating action button sits in the window.</summary>
public enum FabPosition
{
    BottomRight
}
