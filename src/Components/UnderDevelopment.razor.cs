/*
 * Shows a fixed full-width banner saying this section is not developed yet. It has no parameters
 * or state and renders a single static markup block.
 */
using Newtonsoft.Json;
using Pelvevan.Core;
using Blazored.Toast;
using Pelvevan.Blazor.Editor.Components.PelvevanApplication;
using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components
{
    public class UnderDevelopment : PelvevanSolutionComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<div class=\"jumbotron jumbotron-fluid w-100\"><div class=\"container\"><h1 class=\"display-4\">Under Development!</h1>\n        <p class=\"lead\">This part is not developed yet</p></div></div>");
        }
    }
}
