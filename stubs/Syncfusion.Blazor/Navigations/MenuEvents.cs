// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// Registers the callers' handler with the enclosing SfMenu, which raises it.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Navigations;

public class MenuEvents<TValue> : ComponentBase
{
    [CascadingParameter] private SfMenu<TValue> Menu { get; set; }

    [Parameter] public EventCallback<MenuEventArgs<TValue>> ItemSelected { get; set; }

    protected override void OnParametersSet() => Menu?.SetEvents(this);
}
