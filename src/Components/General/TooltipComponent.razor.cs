/*
 * Renders a div in which a span carrying Text comes before the child content. Unlike the
 * notification tooltip, the span always has the tooltip-span class and no parameter hides it.
 */
namespace Pelvevan.Blazor.Editor.Components.General
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;

    public class TooltipComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string Text { get; set; }

        [Parameter]
        public string CssString { get; set; }

        [Parameter]
        public string CssStringSpan { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tooltip-wrapper " + this.CssString);
            builder.OpenElement(2, "span");
            // A null CssStringSpan concatenates as an empty string, leaving only "tooltip-span "
            // as the class.
            builder.AddAttribute(3, "class", "tooltip-span " + this.CssStringSpan);
            builder.AddContent(4, this.Text);
            builder.CloseElement();
            builder.AddMarkupContent(5, "\n    ");
            builder.AddContent(6, this.ChildContent);
            builder.CloseElement();
        }
    }
}
