// Stand-in for Syncfusion Blazor's SfDialogService (Syncfusion.Blazor.Popups), made for this project.
// Opens a confirmation dialog through the SfDialogProvider rendered in the layout and returns the
// user's answer. Register it per circuit (scoped), e.g. services.AddScoped<SfDialogService>().
namespace Syncfusion.Blazor.Popups;

public class SfDialogService
{
    private SfDialogProvider provider;

    internal void Attach(SfDialogProvider value) => provider = value;

    internal void Detach(SfDialogProvider value)
    {
        if (ReferenceEquals(provider, value))
        {
            provider = null;
        }
    }

    /// <summary>
    /// Shows <paramref name="content"/> with OK and Cancel buttons (their texts can be changed
    /// through <paramref name="options"/>); true when OK is chosen, false on Cancel, the close icon
    /// or Escape.
    /// </summary>
    public Task<bool> ConfirmAsync(string content, string title = null, DialogOptions options = null)
    {
        var current = provider ?? throw new InvalidOperationException(
            "SfDialogService.ConfirmAsync needs an SfDialogProvider rendered in the layout.");
        return current.ConfirmAsync(content, title, options);
    }
}
