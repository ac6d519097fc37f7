// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// Holds TabAnimationPrevious/TabAnimationNext; the stand-in switches tabs without animation.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Navigations;

public class TabAnimationSettings : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}
