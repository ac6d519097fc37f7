// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Popups), made for this project.
// Draws the visible part of a parent component whose child components only register with it.
// The parent calls Refresh when a registration changes, so it is drawn from the current ones.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Popups;

internal sealed class RenderHost : ComponentBase
{
    [Parameter] public RenderFragment Content { get; set; }

    internal void Refresh() => StateHasChanged();

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, Content);
}
