/*
 * Renders the debug view of an export step, with two fixed rows for FolderName and TemplateName,
 * followed by an optional list of template parameters. Each template parameter is shown through
 * the shared parameter viewer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class ExportActionDebugSettingComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public ExportAction ExportAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The row labelled "File Type" shows FolderName, and the next row shows TemplateName.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row-item");
            builder.AddMarkupContent(2, "<div class=\"name\">File Type</div>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "value");
            builder.AddContent(5, ExportAction.FolderName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(6, "\n");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row-item");
            builder.AddMarkupContent(9, "<div class=\"name\">Template</div>");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "value");
            builder.AddContent(12, ExportAction.TemplateName);
            builder.CloseElement();
            builder.CloseElement();

            // The whole parameter section, header included, is skipped when TemplateParameters is
            // null or holds no parameters. Only the outer object is null-checked before Count is
            // read.
            if (ExportAction.TemplateParameters != null && ExportAction.TemplateParameters.Parameters.Count > 0)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "variable");
                builder.AddMarkupContent(15, "<div class=\"variable-name\">Template Parameters</div>");
                // Each template parameter gets its own wrapper div and viewer, labelled with that
                // parameter's own Name.
                foreach (var templateParameter in ExportAction.TemplateParameters.Parameters)
                {
                    builder.OpenElement(16, "div");
                    builder.AddAttribute(17, "class", "variable-content");
                    builder.OpenComponent<DebugPelvevanParameterViewerComponent>(18);
                    builder.AddComponentParameter(19, "Parameter", templateParameter);
                    builder.AddComponentParameter(20, "ParameterName", templateParameter.Name);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }
    }
}
