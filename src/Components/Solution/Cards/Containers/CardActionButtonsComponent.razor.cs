/*
 * Renders the editor's view of an action-button group as a flex container whose classes and inline
 * style come from the group's style settings. Clicking the container makes the group the injected
 * card editor service's edit card. Starting a drag stores the group as the service's dragged item.
 * The service's current edit card also decides whether the pulsing border class is added. Inside,
 * the standard add, save, edit and cancel buttons and two rows of three labelled buttons each
 * appear under their own flag, with a short text shown when all flags are off.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Components.BusinessEntity.BeViewComponents.ActionButtons;
using Pelvevan.Models.Template;
using Pelvevan.Services.EditorServices;
using BeViewButtonMode = Pelvevan.Models.Template.CardButton.BeViewButtonMode;

namespace Pelvevan.Blazor.Editor.Components.Solution.Cards.Containers
{
    public class CardActionButtonsComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// The order of this array sets the on-screen order of the standard buttons when
        /// ShowEditButtons is on.
        /// </summary>
        private static readonly BeViewButtonMode[] EditModes =
        {
            BeViewButtonMode.Add,
            BeViewButtonMode.Save,
            BeViewButtonMode.Edit,
            BeViewButtonMode.Cancel
        };

        [Inject]
        ICardEditorService cardES { get; set; } = null!;

        [Parameter]
        public CardEditButtons? CardEditButtons { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // CardEditButtons must be supplied as a parameter, because a null value throws here.
            var style = CardEditButtons!.Style;
            // This is true only when the service's current edit card has the same ControlId. With
            // no edit card the right side is null, so the result is false for any non-null id.
            bool isEdited = CardEditButtons.ControlId == cardES.EditCard?.ControlId;

            builder.OpenElement(0, "div");
            // Example: not edited, Wrap true and Direction "v" give "d-flex  {Alignment} {Justify}
            // flex-wrap flex-column {Class}". Any Direction other than "v" adds nothing, which
            // leaves the row layout of d-flex.
            builder.AddAttribute(1, "class",
                $"d-flex {(isEdited ? "puls-border" : "")} {style.Alignment} {style.Justify} " +
                $"{(style.Wrap ? "flex-wrap" : "flex-nowrap")} {(style.Direction == "v" ? "flex-column" : "")} {style.Class}");
            builder.AddAttribute(2, "style", style.GetStyleString(true));
            builder.AddAttribute(3, "id", CardEditButtons.ControlId);
            // Stopping propagation keeps the click from also reaching handlers on enclosing
            // elements, so only this group becomes the edit card.
            builder.AddEventStopPropagationAttribute(4, "onclick", true);
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => cardES.SelectEditCard(CardEditButtons)));
            builder.AddEventStopPropagationAttribute(6, "onmouseover", true);
            builder.AddEventStopPropagationAttribute(7, "onmouseout", true);
            builder.AddAttribute(8, "draggable", "true");
            // Drag start only records the model on the service, and nothing is written into the
            // browser's drag data.
            builder.AddAttribute(9, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, () => { cardES.DraggedItem = CardEditButtons; }));
            builder.AddEventStopPropagationAttribute(10, "ondragstart", true);
            // Keying by the model instance keeps this element matched to the same group when
            // sibling controls are reordered.
            builder.SetKey(CardEditButtons);

            // Without this text the container would render empty when all three sections are
            // switched off.
            if (!CardEditButtons.ShowEditButtons && !CardEditButtons.ShowMethods && !CardEditButtons.ShowCopyActions)
                builder.AddMarkupContent(11, "<div>action buttons</div>");

            if (CardEditButtons.ShowEditButtons)
            {
                // All iterations share sequence 12, which the renderer accepts inside loops, so
                // the buttons are matched by position.
                foreach (var mode in EditModes)
                {
                    builder.OpenComponent<BeViewButton>(12);
                    builder.AddComponentParameter(13, "Mode", mode);
                    builder.CloseComponent();
                }
            }

            if (CardEditButtons.ShowMethods)
            {
                // This renders three buttons labelled "Method 0" to "Method 2" with no click
                // handler, and the copy-action block below does the same with "Action" labels.
                for (int i = 0; i < 3; i++)
                {
                    builder.OpenElement(20, "button");
                    builder.AddAttribute(21, "type", "button");
                    builder.AddAttribute(22, "class", "btn btn-secondary btn-sm my-1");
                    builder.AddContent(23, $"Method {i}");
                    builder.CloseElement();
                }
            }

            if (CardEditButtons.ShowCopyActions)
            {
                for (int i = 0; i < 3; i++)
                {
                    builder.OpenElement(30, "button");
                    builder.AddAttribute(31, "type", "button");
                    builder.AddAttribute(32, "class", "btn btn-secondary btn-sm my-1");
                    builder.AddContent(33, $"Action {i}");
                    builder.CloseElement();
                }
            }

            builder.CloseElement();
        }
    }
}
