/*
 * Renders a single fixed piece of markup text, a namespace declaration line, as its entire output.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Editor.Components
{
    public class _Imports : PelvevanSolutionComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "namespace Pelvevan.Blazor.Editor.Services\n");
        }
    }
}
