/*
 * Renders a Syncfusion text box for a secret value beside a flat button that switches the box
 * between masked and plain text. The text box reads Value and sends edits straight to the parent's
 * ValueChanged, so the value itself lives with the parent. The visible flag and inputType are the
 * only local state; ToggleVisibility keeps them in step, and the next render uses them for the box
 * type, the button icon and its tooltip.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.Authorizations {
    public class AuthorizationSecretInput : PelvevanSolutionComponentBase {
        private bool visible;
        /// <summary>
        /// Starts as Password so the secret is masked on first render, matching visible being
        /// false.
        /// </summary>
        private InputType inputType = InputType.Password;

        [Parameter]
        public string Value { get; set; }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        [Parameter]
        public string Label { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder) {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "d-flex align-items-end");
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "style", "flex:1; min-width:0;");
            __builder.OpenComponent<SfTextBox>(4);
            __builder.AddComponentParameter(5, "Value", Value);
            __builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, ValueChanged));
            __builder.AddComponentParameter(7, "Type", inputType);
            __builder.AddComponentParameter(8, "Width", "100%");
            __builder.AddComponentParameter(9, "Placeholder", Label);
            __builder.AddComponentParameter(10, "FloatLabelType", FloatLabelType.Always);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(11, "\n    ");
            __builder.OpenComponent<SfButton>(12);
            // A plain button type keeps the click from submitting any form around this component.
            __builder.AddComponentParameter(13, "Type", "Button");
            __builder.AddComponentParameter(14, "CssClass", "e-flat");
            __builder.AddComponentParameter(15, "IconCss", visible ? "fas fa-eye-slash" : "fas fa-eye");
            // With Label "Client secret", the tooltip reads "Show Client secret" while masked and
            // "Hide Client secret" once revealed.
            __builder.AddComponentParameter(16, "Title", (visible ? ("Hide " + Label) : ("Show " + Label)));
            __builder.AddComponentParameter(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleVisibility));
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        private void ToggleVisibility() {
            // Both fields flip together so the box type never disagrees with the icon and tooltip.
            visible = !visible;
            inputType = visible ? InputType.Text : InputType.Password;
        }
    }
}
