/*
 * Renders an editable, collapsible panel for the OAuth provider list held in the
 * ExternalAuthentication of the PelvevanUserManagement parameter. BuildRenderTree draws a
 * clickable header that flips toggleCollapse and hosts AddExAuthModalComponent, whose callback
 * AddNewExAuth appends a provider. When the list is non-empty, it also draws one block per
 * provider with bound text boxes and a delete button routed through DeleteOAuth, which first asks
 * the injected JS handler for confirmation. Edits and removals act directly on the objects in the
 * passed-in model. A single inputType field governs every ClientSecret box, so the show/hide
 * button masks or reveals all rows at once.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Syncfusion.Blazor.Inputs;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Configuration;
using Pelvevan.Models.EditModel.Solution;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.UserManagementComponents.ExtAuth
{
    public class ExternalAuthComponent : PelvevanSolutionComponentBase

    {

        #region Fields
        [Inject]
        private IPelvevanJsHandler jsHandler { get; set; }
        /// <summary>
        /// False means the provider list is shown; true adds d-none to the body and turns the
        /// header chevron downward.
        /// </summary>
        private bool toggleCollapse = false;
        private string buttonClass = "";
        private string Icon = "";
        /// <summary>
        /// Shared by all rendered ClientSecret boxes rather than kept per provider, so toggling one
        /// row's eye button switches every row.
        /// </summary>
        InputType inputType = InputType.Password;
        #endregion

        #region Parameters
        [Parameter]
        public PelvevanUserManagement PelvevanUserManagement { get; set; }

        #endregion

        #region Rendering
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // ExternalAuthentication can be null until the first provider is added, so every use
            // below is guarded.
            var external = PelvevanUserManagement.ExternalAuthentication;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "border mt-1 rounded-lg smtp-container");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "bg-gray-light d-flex justify-content-between p-1 smtp-header");
            // The callback's receiver is this component, so after the toggle the component
            // re-renders and the body's class and the chevron pick up the new state.
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { toggleCollapse = !toggleCollapse; }));
            builder.AddAttribute(5, "style", "cursor:pointer; min-height:30px;");
            builder.AddMarkupContent(6, "<div class=\"d-flex justify-content-between pelvevan-solution-title\"><div class=\"align-self-center font-weight-bold\">\n                External Authentication\n            </div></div>\n        ");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "d-flex justify-content-center align-items-center");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "mr-2");
            // The add modal is rendered even when ExternalAuthentication is null, which is what
            // lets the first provider be created.
            builder.OpenComponent<AddExAuthModalComponent>(11);
            builder.AddComponentParameter(12, "OAuth2AuthenticationAdded", EventCallback.Factory.Create<OAuth2Authentication>(this, AddNewExAuth));
            builder.CloseComponent();
            builder.CloseElement();

            if (external != null)
            {
                // With an empty or missing list the chevron gets d-none, so clicking the header
                // flips toggleCollapse with no visible effect.
                bool hasItems = external.OAuthAuthentications != null && external.OAuthAuthentications.Count > 0;
                string chevron = toggleCollapse ? "fa-chevron-down" : "fa-chevron-up";
                builder.OpenElement(13, "i");
                builder.AddAttribute(14, "class", "fas fa-xs mr-4 " + chevron + " " + (hasItems ? "" : "d-none"));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            // The body exists only when there is at least one provider; an empty list renders the
            // header alone.
            if (external != null && external.OAuthAuthentications != null && external.OAuthAuthentications.Count > 0)
            {
                builder.OpenElement(15, "div");
                // Collapsing hides the body with d-none instead of skipping it, so the text boxes
                // stay in the render tree while hidden.
                builder.AddAttribute(16, "class", toggleCollapse ? "d-none" : "");
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "m-0 p-0");

                // Sequence numbers inside the loop are fixed literals, repeated for every
                // provider, because Blazor needs each source position to keep a constant sequence
                // number across renders.
                foreach (var exAuth in external.OAuthAuthentications)
                {
                    builder.OpenElement(19, "div");
                    builder.AddAttribute(20, "class", "border-bottom col pb-2 pt-1");

                    builder.OpenElement(21, "button");
                    builder.AddAttribute(22, "type", "button");
                    builder.AddAttribute(23, "class", "btn btn-sm");
                    // The foreach variable is fresh on each iteration, so each lambda captures its
                    // own provider and deletes exactly that object.
                    builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteOAuth(exAuth)));
                    builder.AddAttribute(25, "title", "delete OleDb domain");
                    builder.AddMarkupContent(26, "<i class=\"fa fa-trash text-danger\"></i>");
                    builder.CloseElement();
                    builder.AddMarkupContent(27, "\n\n                        ");

                    // Identifier
                    builder.OpenElement(28, "div");
                    builder.AddAttribute(29, "class", "row p-0 mt-1");
                    builder.OpenElement(30, "div");
                    builder.AddAttribute(31, "class", "col-4 align-self-center");
                    builder.AddContent(32, "Identifier");
                    builder.CloseElement();
                    builder.AddMarkupContent(33, "\n                            ");
                    builder.OpenElement(34, "div");
                    builder.AddAttribute(35, "class", "col-8");
                    builder.OpenComponent<SfTextBox>(36);
                    // Value, ValueChanged and ValueExpression together give the text box a two-way
                    // binding, and each edit writes straight into the provider object held by
                    // PelvevanUserManagement.
                    builder.AddComponentParameter(37, "Value", exAuth.Identifier);
                    builder.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { exAuth.Identifier = value; }));
                    builder.AddComponentParameter(39, "ValueExpression", (Expression<Func<string>>)(() => exAuth.Identifier));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(40, "\n\n\n                        ");

                    // ClientId
                    builder.OpenElement(41, "div");
                    builder.AddAttribute(42, "class", "row p-0 mt-1");
                    builder.OpenElement(43, "div");
                    builder.AddAttribute(44, "class", "col-4 align-self-center");
                    builder.AddContent(45, "ClientId");
                    builder.CloseElement();
                    builder.AddMarkupContent(46, "\n                            ");
                    builder.OpenElement(47, "div");
                    builder.AddAttribute(48, "class", "col-8");
                    builder.OpenComponent<SfTextBox>(49);
                    builder.AddComponentParameter(50, "Value", exAuth.ClientId);
                    builder.AddComponentParameter(51, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { exAuth.ClientId = value; }));
                    builder.AddComponentParameter(52, "ValueExpression", (Expression<Func<string>>)(() => exAuth.ClientId));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(53, "\n\n                        ");

                    // ClientSecret with show/hide toggle
                    builder.OpenElement(54, "div");
                    builder.AddAttribute(55, "class", "row p-0 mt-1");
                    builder.OpenElement(56, "div");
                    builder.AddAttribute(57, "class", "col-4 align-self-center");
                    builder.AddContent(58, "ClientSecret");
                    builder.CloseElement();
                    builder.AddMarkupContent(59, "\n                            ");
                    builder.OpenElement(60, "div");
                    builder.AddAttribute(61, "class", "col-8");
                    builder.OpenElement(62, "div");
                    // Click and keydown events stop at this wrapper and do not bubble to ancestor
                    // elements' handlers.
                    builder.AddEventStopPropagationAttribute(63, "onclick", true);
                    builder.AddEventStopPropagationAttribute(64, "onkeydown", true);
                    builder.AddAttribute(65, "class", "position-relative absolute-text-button-wrapper show-password");
                    // Read once per render from the shared field, so the button title and icon
                    // match the state of every secret box in this pass.
                    bool hidden = inputType == InputType.Password;
                    builder.OpenElement(66, "button");
                    builder.AddAttribute(67, "type", "button");
                    builder.AddAttribute(68, "class", "btn btn-sm position-absolute show-password-button");
                    builder.AddAttribute(69, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowPassword()));
                    builder.AddAttribute(70, "title", hidden ? "Show password" : "Hide password");
                    builder.OpenElement(71, "i");
                    builder.AddAttribute(72, "class", "fas " + (hidden ? "fa-eye" : "fa-eye-slash"));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(73, "\n                                    ");
                    builder.OpenComponent<SfTextBox>(74);
                    // Switching between Password and Text only changes how the text box displays
                    // the value; the bound ClientSecret is unaffected.
                    builder.AddComponentParameter(75, "Type", inputType);
                    builder.AddComponentParameter(76, "Value", exAuth.ClientSecret);
                    builder.AddComponentParameter(77, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { exAuth.ClientSecret = value; }));
                    builder.AddComponentParameter(78, "ValueExpression", (Expression<Func<string>>)(() => exAuth.ClientSecret));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(79, "\n\n                        ");

                    // BaseUrl
                    builder.OpenElement(80, "div");
                    builder.AddAttribute(81, "class", "row p-0 mt-1");
                    builder.OpenElement(82, "div");
                    builder.AddAttribute(83, "class", "col-4 align-self-center");
                    builder.AddContent(84, "BaseUrl");
                    builder.CloseElement();
                    builder.AddMarkupContent(85, "\n                            ");
                    builder.OpenElement(86, "div");
                    builder.AddAttribute(87, "class", "col-8");
                    builder.OpenComponent<SfTextBox>(88);
                    builder.AddComponentParameter(89, "Value", exAuth.BaseUrl);
                    builder.AddComponentParameter(90, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { exAuth.BaseUrl = value; }));
                    builder.AddComponentParameter(91, "ValueExpression", (Expression<Func<string>>)(() => exAuth.BaseUrl));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(92, "\n\n                        ");

                    // ReturnUrl
                    builder.OpenElement(93, "div");
                    builder.AddAttribute(94, "class", "row p-0 mt-1");
                    builder.OpenElement(95, "div");
                    builder.AddAttribute(96, "class", "col-4 align-self-center");
                    builder.AddContent(97, "ReturnUrl");
                    builder.CloseElement();
                    builder.AddMarkupContent(98, "\n                            ");
                    builder.OpenElement(99, "div");
                    builder.AddAttribute(100, "class", "col-8");
                    builder.OpenComponent<SfTextBox>(101);
                    builder.AddComponentParameter(102, "Value", exAuth.ReturnUrl);
                    builder.AddComponentParameter(103, "ValueChanged", EventCallback.Factory.Create<string>(this, value => { exAuth.ReturnUrl = value; }));
                    builder.AddComponentParameter(104, "ValueExpression", (Expression<Func<string>>)(() => exAuth.ReturnUrl));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();

                    // Closes the provider's container; the row and column divs inside it have
                    // already been closed in pairs by the preceding CloseElement calls.
                    builder.CloseElement();
                }

                // These two calls close the inner m-0 p-0 div and then the collapsible body div,
                // in reverse of the order they were opened.
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes the outer bordered container opened first, keeping OpenElement and
            // CloseElement balanced on both the empty-list and populated paths.
            builder.CloseElement();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Called from the eye button's callback, which re-renders the component afterwards, so the
        /// new input type reaches every ClientSecret box on the next render.
        /// </summary>
        private void ShowPassword()
        {
            if (inputType == InputType.Password)
            {
                inputType = InputType.Text;
            }
            else
            {
                inputType = InputType.Password;
            }
        }

        private void AddNewExAuth(OAuth2Authentication oAuth)
        {
            // Creates the container on the first add; later adds reuse the existing instance.
            PelvevanUserManagement.ExternalAuthentication ??= new ExternalAuthentication();
            // Appends the object delivered by the modal's OAuth2AuthenticationAdded callback, so
            // it appears as the last block in the list.
            PelvevanUserManagement.ExternalAuthentication.OAuthAuthentications.Add(oAuth);
            // Requests a render so the new provider's block and the chevron appear.
            StateHasChanged();
        }

        /// <summary>
        /// Only reachable from a delete button, and those render only when ExternalAuthentication
        /// and its list are non-null, so the dereference below has a list to work on.
        /// </summary>
        private async Task DeleteOAuth(OAuth2Authentication oAuth)
        {
            // Waits for the browser's confirmation dialog through the JS handler; if the answer is
            // false, the list is left untouched.
            bool confirm = await jsHandler.Confirm("This change is irreversible, do you want to continue?");

            if (confirm)
            {
                // Removes the exact object captured by the row's closure, not a match by
                // Identifier, so two providers with the same Identifier can be deleted
                // independently.
                PelvevanUserManagement.ExternalAuthentication.OAuthAuthentications.Remove(oAuth);
                // StateHasChanged goes through InvokeAsync because execution resumes after the
                // awaited JS call, and rendering must run on the renderer's dispatcher.
                await InvokeAsync(StateHasChanged);
            }
           
        }
        #endregion
    }



}
