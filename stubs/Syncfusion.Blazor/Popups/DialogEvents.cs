// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Popups), made for this project.
// Registers the callers' event handlers with the enclosing SfDialog, which raises them.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Popups;

public class DialogEvents : ComponentBase
{
    [CascadingParameter] private SfDialog Dialog { get; set; }

    [Parameter] public EventCallback<BeforeCloseEventArgs> OnClose { get; set; }
    [Parameter] public EventCallback<CloseEventArgs> Closed { get; set; }
    [Parameter] public EventCallback<OverlayModalClickEventArgs> OnOverlayModalClick { get; set; }

    protected override void OnParametersSet() => Dialog?.SetEvents(this);
}
