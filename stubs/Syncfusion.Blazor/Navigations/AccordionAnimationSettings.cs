// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// Holds AccordionAnimationExpand/AccordionAnimationCollapse; items open and close without animation.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Navigations;

public class AccordionAnimationSettings : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}
