// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// Collapse animation of SfAccordion; accepted, but items close without animation.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Navigations;

public class AccordionAnimationCollapse : ComponentBase
{
    [Parameter] public double Duration { get; set; }
}
