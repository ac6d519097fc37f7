/*
 * Adds the editor's script tags and the Prism stylesheet as one markup block.
 */
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Application;

namespace Pelvevan.Blazor.Editor.Components.Shared
{
    public class PelvevanEditorTagReferences : PelvevanSolutionComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // jQuery comes first, because jQuery UI extends it. The Prism stylesheet is the light
            // theme, and the dark layout adds its dark theme separately.
            builder.AddMarkupContent(0,
                "<script src=\"_content/Pelvevan.Blazor.Editor/jquery/jquery.js\"></script>\n" +
                "<script src=\"_content/Pelvevan.Blazor.Editor/jquery/jqueryUi/jquery-ui.js\"></script>\n" +
                "<script src=\"_content/Pelvevan.Blazor.Editor/leader-line.min.js\"></script>\n" +
                "<script src=\"_content/Pelvevan.Blazor.Editor/pelvevanInputDynamic.js\"></script>\n" +
                "<script src=\"_content/Pelvevan.Blazor.Editor/nodeGraph.js\"></script>\n\n\n" +
                "<link href=\"_content/Brism/prism.css\" rel=\"stylesheet\">");
        }
    }
}
