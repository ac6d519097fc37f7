/*
 * Renders no content of its own, since its render method adds nothing to the tree.
 */
using Pelvevan.Blazor;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    public class CustomStylePage : PelvevanSolutionComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }
    }
}
