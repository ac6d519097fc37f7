/*
 * Renders only a static heading holding the class's own name; it takes no parameters and reads no
 * injected services or base-class state, so each render produces the same markup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
#pragma warning disable 1591

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.BSEListSearchResult
{
    public class BSEListAttributesSearchResult : global::PelvevanSolutionComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<h3>BSEListAttributesSearchResult</h3>");
        }
        #pragma warning restore 1998
    }
}
