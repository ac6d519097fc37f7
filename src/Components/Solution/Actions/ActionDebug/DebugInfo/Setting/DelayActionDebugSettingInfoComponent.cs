/*
 * Renders a delay step's debug row, with a bold label and the wait time in italics, and leaves the
 * formatting of the time to a shared helper.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    /// <summary>
    /// Shows a delay step's wait time as minutes and seconds, with whole hours in front when present.
    /// </summary>
    public class DelayActionDebugSettingInfoComponent:PelvevanSolutionComponentBase
    {
        [Parameter]
        public DelayAction DelayAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex align-items-center");
            builder.AddMarkupContent(2, "<div><b>Delay Time :</b></div>\n");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "ms-3");
            builder.AddAttribute(5, "style", "font-style:italic;");
            builder.AddContent(6, ConvertTimeSpan());
            builder.CloseElement();
            builder.CloseElement();
        }

        private string ConvertTimeSpan()
        {
            // Seconds is converted to double before being passed to DebugSettingRows.Duration,
            // which produces the displayed text.
            return DebugSettingRows.Duration(Convert.ToDouble(DelayAction.Seconds));
        }
    }
}
