/*
 * Renders one card button in the editor inside a div that has the same click-to-select, hover and
 * drag handling as the action-button group. With DefaultStyle set, the button's mode picks the
 * view component. Extended methods are looked up by name on the cascaded business controller and
 * copy actions in the main entity's configuration, and every other mode uses the standard mode
 * button. Without DefaultStyle it builds a custom button from the card's style class, inline
 * style, optional icons and text. Nothing renders until both the button model and the cascaded
 * main entity are present.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Components.BusinessEntity.BeViewComponents.ActionButtons;
using Pelvevan.BusinessControllers;
using Pelvevan.Models.Template;
using Pelvevan.Services.EditorServices;
using System.Linq;
using BeViewButtonMode = Pelvevan.Models.Template.CardButton.BeViewButtonMode;

namespace Pelvevan.Blazor.Editor.Components.Solution.Cards.Containers
{
    public class CardButtonComponent : PelvevanSolutionComponentBase
    {
        [Inject]
        ICardEditorService cardES { get; set; } = null!;

        [CascadingParameter(Name = "MainSbe")]
        public PelvevanBusinessEntity? MainSbe { get; set; }

        [CascadingParameter(Name = "PelvevanBc")]
        public PelvevanBusinessController? PelvevanBc { get; set; }

        [Parameter]
        public CardButton? CardButton { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before anything is opened leaves an empty render and avoids dereferencing
            // null below. The component renders again once the parameters arrive.
            if (CardButton == null || MainSbe == null)
                return;

            bool isEdited = CardButton.ControlId == cardES.EditCard?.ControlId;

            builder.OpenElement(0, "div");
            // The pulse border marks this button when it is the editor's current card. Otherwise
            // the class holds only spaces.
            builder.AddAttribute(1, "class", $" {(isEdited ? "puls-border" : "")} ");
            builder.AddAttribute(2, "id", CardButton.ControlId);
            builder.AddEventStopPropagationAttribute(3, "onclick", true);
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => cardES.SelectEditCard(CardButton)));
            builder.AddEventStopPropagationAttribute(5, "onmouseover", true);
            builder.AddEventStopPropagationAttribute(6, "onmouseout", true);
            builder.AddAttribute(7, "draggable", "true");
            builder.AddAttribute(8, "ondragstart", EventCallback.Factory.Create<DragEventArgs>(this, () => { cardES.DraggedItem = CardButton; }));
            builder.AddEventStopPropagationAttribute(9, "ondragstart", true);
            builder.SetKey(CardButton);

            if (CardButton.DefaultStyle)
            {
                // The mode alone chooses among the three branches below.
                var mode = CardButton.GetButtonMode();
                if (mode == BeViewButtonMode.ExtendedMethod)
                {
                    // PelvevanBc is dereferenced only in this branch, so a missing controller
                    // throws only for extended-method buttons. The first method whose Name equals
                    // ActionSource wins, and with no match the not-found text is shown.
                    var extendedMethod = PelvevanBc!.ExtendedMethods.FirstOrDefault(x => x.Name == CardButton.ActionSource);
                    if (extendedMethod == null)
                    {
                        builder.AddMarkupContent(10, "<span>Extended Method not found</span>");
                    }
                    else
                    {
                        builder.OpenComponent<BeViewMethodButton>(11);
                        builder.AddComponentParameter(12, "ExtendedMethod", extendedMethod);
                        builder.CloseComponent();
                    }
                }
                else if (mode == BeViewButtonMode.CopyAction)
                {
                    // This is the same name lookup against the main entity's copy actions, and
                    // duplicate names resolve to the first match.
                    var copyAction = MainSbe.Configuration.CopyActions.FirstOrDefault(x => x.Name == CardButton.ActionSource);
                    if (copyAction == null)
                    {
                        builder.AddMarkupContent(13, "<span>CopyAction not found</span>");
                    }
                    else
                    {
                        builder.OpenComponent<BeViewActionButton>(14);
                        builder.AddComponentParameter(15, "CopyAction", copyAction);
                        builder.CloseComponent();
                    }
                }
                else
                {
                    // Remaining modes, such as Add, Save, Edit or Cancel, go straight to the
                    // standard button with the mode as its parameter.
                    builder.OpenComponent<BeViewButton>(16);
                    builder.AddComponentParameter(17, "Mode", mode);
                    builder.CloseComponent();
                }
            }
            else
            {
                builder.OpenElement(18, "div");
                // GetButtonClass may return null, which concatenates as an empty string and leaves
                // only "btn position-relative".
                builder.AddAttribute(19, "class", "btn position-relative " + GetButtonClass());
                builder.AddAttribute(20, "style", GetButtonStyle());

                // Each piece is optional. For example, with BeforeIcon set and Text and AfterIcon
                // null, the button holds only that icon.
                if (CardButton.BeforeIcon != null)
                {
                    builder.OpenElement(21, "i");
                    builder.AddAttribute(22, "class", CardButton.BeforeIcon);
                    builder.CloseElement();
                }

                if (CardButton.Text != null)
                    builder.AddContent(23, CardButton.Text);

                if (CardButton.AfterIcon != null)
                {
                    builder.OpenElement(24, "i");
                    builder.AddAttribute(25, "class", CardButton.AfterIcon);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Returns an empty string for default-styled buttons and otherwise the card style's class,
        /// which may be null.
        /// </summary>
        private string? GetButtonClass()
        {
            if (this.CardButton!.DefaultStyle)
                return ""; //default gets its styling automatically

            return CardButton.Style.Class;
        }
        /// <summary>
        /// Returns an empty string for default-styled buttons and otherwise the style string built
        /// by the card's style.
        /// </summary>
        private string? GetButtonStyle()
        {
            if (this.CardButton!.DefaultStyle)
                return ""; //default gets its styling automatically

            return CardButton.Style.GetStyleString(true);
        }

    }
}
