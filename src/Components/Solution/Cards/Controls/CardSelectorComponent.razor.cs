/*
 * Renders the palette the editor uses to add a control to a card: a set of icon buttons that each
 * build a new control model and pass it to the parent through OnControlSelect. The link-container
 * option depends on the cascaded AllowLink flag. The sub-controller option depends on the cascaded
 * business controller having sub controllers configured. Every element, including the raw icon
 * markup, carries the same scope attribute so that the component's scoped styles reach it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.BusinessControllers;
using Pelvevan.Models.Template;
using System;

namespace Pelvevan.Blazor.Editor.Components.Solution.Cards.Controls
{
    public class CardSelectorComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// This is added as an attribute with no value, and it is written by hand into the icon
        /// markup because raw markup content is emitted as given.
        /// </summary>
        private const string CssScope = "b-kxt4zxa90d";

        [Parameter]
        public EventCallback<ICardControl> OnControlSelect { get; set; }

        [CascadingParameter(Name = "PelvevanBc")]
        public PelvevanBusinessController? PelvevanBc { get; set; }

        /// <summary>
        /// The id is created once per component instance, so the outer div keeps the same id across
        /// re-renders but differs between two selectors on one page.
        /// </summary>
        Guid id = Guid.NewGuid();

        /// <summary>
        /// AllowLink defaults to true, so the link option shows unless an ancestor cascades false.
        /// </summary>
        [CascadingParameter(Name = "AllowLink")]
        public bool AllowLink { get; set; } = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "type-selector d-flex align-items-center justify-content-center border");
            builder.AddAttribute(2, "id", id);
            builder.AddEventStopPropagationAttribute(3, "onmouseover", true);
            builder.AddEventStopPropagationAttribute(4, "onmouseout", true);
            builder.AddAttribute(5, CssScope);

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "inner-selector d-flex justify-content-center flex-wrap");
            builder.AddAttribute(8, CssScope);

            // Sequences are spaced by ten, and the conditional buttons at 40 and 70 keep fixed
            // values, so hiding them does not shift the others in the diff.
            AddSelectorButton(builder, 10, "Add Pelvevan Property", "fab fa-connectdevelop", "#6966ff", () => new BepCard());
            AddSelectorButton(builder, 20, "Add Action button", "far fa-dot-circle", "#6bff9c", () => new CardButton());
            AddSelectorButton(builder, 30, "Add Action buttons", "far fa-dot-circle", "#1a6eff", () => new CardEditButtons());

            if (AllowLink)
                AddSelectorButton(builder, 40, "Add Link container", "fas fa-link", "#2990ff", () => new LinkContainer());

            AddSelectorButton(builder, 50, "Add Text", "fas fa-heading", "#212121", () => new TextCard());
            AddSelectorButton(builder, 60, "Add LinkedList", "fas fa-list", "#037219", () => new LinkedListCard());

            // Assumes PelvevanBc is always cascaded; without it this throws. The option appears only
            // when at least one sub controller is configured.
            if (PelvevanBc!.Configuration.SubControllers.Count > 0)
                AddSelectorButton(builder, 70, "Add Sub Controller", "fas fa-list", "#037219", () => new SubControllerCard());

            AddSelectorButton(builder, 80, "Add Icon", "fas fa-icons", "#db8b00", () => new IconCard());
            AddSelectorButton(builder, 90, "Add Video", "fab fa-youtube", "#d33131", () => new VideoCard());
            AddSelectorButton(builder, 100, "Add Audio", "far fa-file-audio", "#5487de", () => new AudioCard());
            AddSelectorButton(builder, 110, "Add Rating", "fas fa-star", "#f7d426", () => new RatingCard());

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Wrapping each button in a region lets it reuse inner sequences 0 to 5 without clashing
        /// with the other buttons.
        /// </summary>
        private void AddSelectorButton(RenderTreeBuilder builder, int sequence, string title, string iconClass, string iconColor, Func<ICardControl> createControl)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "btn btn-sm btn-outline-secondary");
            builder.AddAttribute(2, "title", title);
            // The factory runs at click time, so each click sends a new control instance rather
            // than one instance shared across clicks.
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnControlSelect.InvokeAsync(createControl())));
            builder.AddAttribute(4, CssScope);
            // The icon class and color are inlined into the markup. For example, "fas fa-star"
            // with "#f7d426" gives the rating button's icon in that colour.
            builder.AddMarkupContent(5, $"<i class=\"{iconClass}\" style=\"color: {iconColor};\" {CssScope}></i>");
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
