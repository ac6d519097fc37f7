/*
 * Adds the Prism highlighting scripts and then renders the Monaco script references. The core
 * prism.js loads first, followed by its interop script as an ES module.
 */
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Application;

namespace Pelvevan.Blazor.Editor.Components.Shared
{
    public class PelvevanEditorFooterTagReferences : PelvevanSolutionComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0,
                "<script src=\"_content/Brism/prism.js\"></script>\n" +
                "<script type=\"module\" src=\"_content/Brism/prismInterop.js\"></script>\n");
            builder.OpenComponent<PelvevanEditorMonacoReferences>(1);
            builder.CloseComponent();
        }
    }
}
