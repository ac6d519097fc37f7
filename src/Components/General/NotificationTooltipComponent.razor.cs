/*
 * Renders the child content inside a div, followed by a nested span that carries Text; the inner
 * span gets the tooltip-span class only while Show is true and d-none otherwise, so the parent
 * decides when the note is visible.
 */
namespace Pelvevan.Blazor.Editor.Components.General
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;

    public class NotificationTooltipComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string Text { get; set; }

        [Parameter]
        public string CssString { get; set; }

        [Parameter]
        public string CssStringSpan { get; set; }

        [Parameter]
        public bool Show { get; set; } = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "tooltip-wrapper " + this.CssString);
            builder.AddContent(2, this.ChildContent);
            builder.AddMarkupContent(3, "\n    ");
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "class", "absolute-wrapper");
            builder.OpenElement(6, "span");
            // CssStringSpan is appended in both states, so extra classes stay on the span even
            // while it is hidden; a null value adds nothing but the space.
            builder.AddAttribute(7, "class", (this.Show ? "tooltip-span" : "d-none") + " " + this.CssStringSpan);
            builder.AddContent(8, this.Text);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
