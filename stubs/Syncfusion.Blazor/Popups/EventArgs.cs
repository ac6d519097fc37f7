// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Popups), made for this project.
// Event arguments of SfDialog's events; the editor reads no member of them.
namespace Syncfusion.Blazor.Popups;

/// <summary>Raised by DialogEvents.OnClose when the dialog closes itself (close icon, Escape, HideAsync).</summary>
public class BeforeCloseEventArgs
{
}

/// <summary>Raised by DialogEvents.Closed after the dialog has closed itself.</summary>
public class CloseEventArgs
{
}

/// <summary>Raised by DialogEvents.OnOverlayModalClick when the modal overlay is clicked.</summary>
public class OverlayModalClickEventArgs
{
}
