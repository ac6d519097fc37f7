// Stand-in for Blazored.Modal's CascadingBlazoredModal, made for this project (no registry serves
// Blazored.Modal here). The editor only wraps its router in it and opens no modal through it, so
// it renders its child content.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazored.Modal;

public class CascadingBlazoredModal : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, ChildContent);
    }
}
