/*
 * Renders the debug view of a load-file step, with a "Load Type" row showing LoadingFileType
 * followed by the path parameter, shown through the shared viewer as "File Path".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class LoadActionDebugSettingComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public LoadFileAction LoadAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row-item");
            builder.AddMarkupContent(2, "<div class=\"name\">Load Type</div>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "value");
            // LoadingFileType is written as text content, so it is displayed as its string form.
            builder.AddContent(5, LoadAction.LoadingFileType);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(6, "\n");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "");
            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(9);
            builder.AddComponentParameter(10, "Parameter", LoadAction.Path);
            builder.AddComponentParameter(11, "ParameterName", "File Path");
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
