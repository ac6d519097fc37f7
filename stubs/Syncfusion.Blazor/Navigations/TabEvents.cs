// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// Registers the callers' handlers with the enclosing SfTab, which raises them.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Navigations;

public class TabEvents : ComponentBase
{
    [CascadingParameter] private SfTab Tab { get; set; }

    [Parameter] public EventCallback<SelectEventArgs> Selected { get; set; }
    [Parameter] public EventCallback<SelectingEventArgs> Selecting { get; set; }

    protected override void OnParametersSet() => Tab?.SetEvents(this);
}
