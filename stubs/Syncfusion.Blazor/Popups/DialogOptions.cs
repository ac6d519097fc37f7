// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Popups), made for this project.
namespace Syncfusion.Blazor.Popups;

/// <summary>Options of a dialog opened through SfDialogService.</summary>
public class DialogOptions
{
    public DialogButtonOptions PrimaryButtonOptions { get; set; }
    public DialogButtonOptions CancelButtonOptions { get; set; }
}

/// <summary>A button of a dialog opened through SfDialogService.</summary>
public class DialogButtonOptions
{
    public string Content { get; set; }
}
