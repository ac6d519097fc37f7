// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// Expand animation of SfAccordion; accepted, but items open without animation.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Navigations;

public class AccordionAnimationExpand : ComponentBase
{
    [Parameter] public double Duration { get; set; }
}
