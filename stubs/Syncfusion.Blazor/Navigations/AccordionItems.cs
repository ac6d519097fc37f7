// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// Holds the AccordionItem children of SfAccordion, which render in place.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Navigations;

public class AccordionItems : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}
