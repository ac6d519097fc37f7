/*
 * Renders the debug view of a WebServiceAction as stacked blocks: method and request type,
 * navigation, a variables box with header parameters and, for methods other than GET and DELETE,
 * body parameters, then response content type, and last the timeout and retry count. Every value
 * is read from WebServiceAction during rendering, so it and HeaderParameters must be non-null, and
 * Body must be too whenever the body section is shown. Timeout text comes from
 * DebugSettingRows.Duration through ConvertTimeSpan.
 */
using System;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class WebserviceActionDebugSecurityComponent : global::PelvevanSolutionComponentBase
    {
        [Microsoft.AspNetCore.Components.Parameter]
        public WebServiceAction WebServiceAction { get; set; }

        /// <summary>
        /// TimeoutDelay is read as seconds and shown as minutes:seconds, e.g. 90 becomes "01:30",
        /// with whole hours in front when present, e.g. 3600 becomes "1:00:00".
        /// </summary>
        private string ConvertTimeSpan() => DebugSettingRows.Duration(WebServiceAction.TimeoutDelay);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row-flex");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "item");
            builder.AddMarkupContent(4, "<div class=\"name\">\n            Method\n        </div>\n        ");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "value");
            // Casting to object selects the AddContent overload that renders the value's ToString
            // text. Method, RequestContentType, Navigation and ResponseContentType are all shown
            // this way.
            builder.AddContent(7, (object)WebServiceAction.Method);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(8, "\n    ");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "item");
            builder.AddMarkupContent(11, "<div class=\"name\">\n            Request Type\n        </div>\n        ");
            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "value");
            builder.AddContent(14, (object)WebServiceAction.RequestContentType);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Markup strings like this one reproduce template line breaks as whitespace between
            // blocks and add no element.
            builder.AddMarkupContent(15, "\n");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "row-flex");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "item");
            builder.AddMarkupContent(20, "<div class=\"name\">\n            Navigation\n        </div>\n        ");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "value");
            builder.AddContent(23, (object)WebServiceAction.Navigation);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(24, "\n\n\n");

            // The variables box stays open across the header list and the optional body section;
            // its CloseElement comes after the body check, so both sections share one container.
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "variable mt-3");
            builder.AddMarkupContent(27, "<div class=\"variable-name\">Header</div>\n    ");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "variable-content");
            // Headers are passed without a ParameterName. An empty header collection still renders
            // the Header caption and an empty variable-content div.
            foreach (PelvevanParameter variable in WebServiceAction.HeaderParameters.Parameters)
            {
                builder.OpenComponent<DebugPelvevanParameterViewerComponent>(30);
                builder.AddComponentParameter(31, "Parameter", variable);
                builder.CloseComponent();
            }
            builder.CloseElement();

            // Only GET and DELETE hide the body. Any other Method value shows it and enumerates
            // Body.Parameters.
            if (WebServiceAction.Method != WebServiceMethods.GET && WebServiceAction.Method != WebServiceMethods.DELETE)
            {
                builder.AddMarkupContent(32, "<div class=\"variable-name\">Body</div>\n        ");
                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", "variable-content");
                foreach (PelvevanParameter variable in WebServiceAction.Body.Parameters)
                {
                    // Every body entry gets the same Body label, so several body parameters appear
                    // under identical names.
                    builder.OpenComponent<DebugPelvevanParameterViewerComponent>(35);
                    builder.AddComponentParameter(36, "Parameter", variable);
                    builder.AddComponentParameter(37, "ParameterName", "Body");
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.AddMarkupContent(38, "\n");

            // Response content type sits alone in its own row-flex block.
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "row-flex");
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "item");
            builder.AddMarkupContent(43, "<div class=\"name\">\n            Response Content Type\n        </div>\n        ");
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "value");
            builder.AddContent(46, (object)WebServiceAction.ResponseContentType);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(47, "\n");

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "row-flex");
            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "item");
            builder.AddMarkupContent(52, "<div class=\"name\">\n            Timeout Delay\n        </div>\n        ");
            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "value");
            // Timeout is the only value passed as a preformatted string; its display rule lives in
            // DebugSettingRows.Duration, not here.
            builder.AddContent(55, ConvertTimeSpan());
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(56, "\n    ");
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "item");
            builder.AddMarkupContent(59, "<div class=\"name\">\n            Number Of Tries\n        </div>\n        ");
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "value");
            // NumberOfRetryOnFail is shown unchanged under the label Number Of Tries, with no
            // adjustment between retry count and total attempts.
            builder.AddContent(62, (object)WebServiceAction.NumberOfRetryOnFail);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
