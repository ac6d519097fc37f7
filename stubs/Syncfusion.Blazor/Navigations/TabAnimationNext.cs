// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// Animation of a switch to a later tab; accepted, but tabs switch without animation.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Navigations;

public class TabAnimationNext : ComponentBase
{
    [Parameter] public AnimationEffect Effect { get; set; }
    [Parameter] public int Duration { get; set; }
}
