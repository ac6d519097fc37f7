/*
 * Adds the BlazorMonaco interop script, the Monaco loader and the main editor bundle, in that
 * order.
 */
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Application;

namespace Pelvevan.Blazor.Editor.Components.Shared
{
    public class PelvevanEditorMonacoReferences : PelvevanSolutionComponentBase
    {
        // Essential javascript for BlazorMonaco to work
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The loader script comes before editor.main.js, the bundle it loads for.
            builder.AddMarkupContent(0,
                "<script src=\"_content/BlazorMonaco/jsInterop.js\"></script>\n" +
                "<script src=\"_content/BlazorMonaco/lib/monaco-editor/min/vs/loader.js\"></script>\n" +
                "<script src=\"_content/BlazorMonaco/lib/monaco-editor/min/vs/editor/editor.main.js\"></script>");
        }
    }
}
