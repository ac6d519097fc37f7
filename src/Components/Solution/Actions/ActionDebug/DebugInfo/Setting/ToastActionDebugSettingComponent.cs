/*
 * Renders the debug view of a ToastAction. It shows a name/value row for the toast style, an
 * optional navigation row, then the Title and Message parameters through the shared parameter
 * viewer. ToastAction is dereferenced directly, so it must be supplied before the first render.
 */
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class ToastActionDebugSettingComponent : global::PelvevanSolutionComponentBase
    {
        [Microsoft.AspNetCore.Components.Parameter]
        public ToastAction ToastAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row-item");
            builder.AddMarkupContent(2, "<div class=\"name\">\n        Toast style\n    </div>\n    ");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "value");
            // The toast style is shown as the ToString text of ToastType, not as a friendlier
            // label.
            builder.AddContent(5, ToastAction.ToastType.ToString());
            builder.CloseElement();
            builder.CloseElement();

            // The navigation row is left out entirely when NavigationUrl is null or empty.
            // Sequence numbers 6 to 11 stay fixed whether or not the block renders, so the diff
            // can insert or drop it without disturbing the later viewers.
            if (!string.IsNullOrEmpty(ToastAction.NavigationUrl))
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "row-item");
                builder.AddMarkupContent(8, "<div class=\"name\">\n            Navigation\n        </div>\n        ");
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "value");
                builder.AddContent(11, ToastAction.NavigationUrl);
                builder.CloseElement();
                builder.CloseElement();
            }

            // Title and Message are passed with explicit ParameterName labels, unlike the
            // collection listings, which pass only the parameter.
            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(12);
            builder.AddComponentParameter(13, "Parameter", ToastAction.Title);
            builder.AddComponentParameter(14, "ParameterName", "Title");
            builder.CloseComponent();

            // These two newlines only add whitespace between the viewers and create no element.
            builder.AddMarkupContent(15, "\n\n");

            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(16);
            builder.AddComponentParameter(17, "Parameter", ToastAction.Message);
            builder.AddComponentParameter(18, "ParameterName", "Message");
            builder.CloseComponent();
        }
    }
}
