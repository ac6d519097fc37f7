using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Components.Shared;

/// <summary>
/// A layout with nothing around the page: used while the application cannot be used yet (errors
/// while loading, no solution) and by set-up pages.
/// </summary>
public class BlankLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "main");
        builder.AddAttribute(1, "class", "pelvevan-blank-layout");
        builder.AddContent(2, Body);
        builder.CloseElement();
    }
}
