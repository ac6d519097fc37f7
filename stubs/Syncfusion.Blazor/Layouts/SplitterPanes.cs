// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Layouts), made for this project.
// Holds the SplitterPane children of SfSplitter, which render in place, side by side.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Layouts;

public class SplitterPanes : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}
