/*
 * Razor page component whose render tree outputs only a fixed heading naming the component.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Editor.Components.Pages.SolutionPages;

public class NewSolutionConfiguration : PelvevanSolutionComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.AddMarkupContent(0, "<h3>NewSolutionConfiguration</h3>");
    }
}
