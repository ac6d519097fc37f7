/*
 * Renders a form as a table of labelled Syncfusion inputs bound to one ESE instance, plus an Add
 * button that hands that instance to the parent through ESEAdded. BuildRenderTree draws each row
 * through AddTextRow or AddPasswordRow, which share OpenRow, CloseRow and AddTextBox. Each input
 * writes back into ESEDomain through its ValueChanged callback. Both password rows read the single
 * inputType field, so ShowPassword switches them together between masked and plain text.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Models.EditModel.Solution;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent.DomainEditForms
{
    public class AddESE : PelvevanSolutionComponentBase
    {
        [Parameter]
        public EventCallback<ESE> ESEAdded { get; set; }
        /// <summary>
        /// The lambdas in BuildRenderTree read this field each time they run, not a captured
        /// instance, so once AddESEDomain swaps in a new object every input binds to the new one.
        /// </summary>
        public ESE ESEDomain = new ESE();
        /// <summary>
        /// Shared by both password rows, so they are always masked or unmasked together; starts
        /// masked.
        /// </summary>
        private InputType inputType = InputType.Password;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "table");
            builder.AddAttribute(2, "class", "table table-sm");
            builder.OpenElement(3, "tbody");

            // Each row sits in its own region with sequence 4 to 11, because the helpers reuse the
            // same inner sequence numbers for every row and a region keeps those numbers scoped to
            // that row. The last argument true turns browser autocomplete off for that box.
            AddTextRow(builder, 4, "Identifier", ESEDomain.Identifier, value => ESEDomain.Identifier = value, () => ESEDomain.Identifier, true);
            AddPasswordRow(builder, 5, "OleDBConnectionString", ESEDomain.OleDBConnectionString, value => ESEDomain.OleDBConnectionString = value, () => ESEDomain.OleDBConnectionString);
            AddTextRow(builder, 6, "OleDBType", ESEDomain.OleDBType, value => ESEDomain.OleDBType = value, () => ESEDomain.OleDBType, true);
            AddTextRow(builder, 7, "ServiceURL", ESEDomain.ServiceURL, value => ESEDomain.ServiceURL = value, () => ESEDomain.ServiceURL, true);
            AddTextRow(builder, 8, "ServiceDomain", ESEDomain.ServiceDomain, value => ESEDomain.ServiceDomain = value, () => ESEDomain.ServiceDomain, false);
            AddTextRow(builder, 9, "ServiceUserName", ESEDomain.ServiceUserName, value => ESEDomain.ServiceUserName = value, () => ESEDomain.ServiceUserName, false);
            AddPasswordRow(builder, 10, "ServicePassword", ESEDomain.ServicePassword, value => ESEDomain.ServicePassword = value, () => ESEDomain.ServicePassword);
            AddTextRow(builder, 11, "AuthenticationMode", ESEDomain.AuthenticationMode, value => ESEDomain.AuthenticationMode = value, () => ESEDomain.AuthenticationMode, false);

            // Inside this region the switch uses sequence 130, which AddPasswordRow also uses for
            // its icon. The numbers do not clash because each sits in its own region.
            builder.OpenRegion(12);
            OpenRow(builder, "Registered");
            builder.OpenComponent<SfSwitch<bool>>(130);
            builder.AddComponentParameter(131, "Checked", ESEDomain.Registered);
            builder.AddComponentParameter(132, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => ESEDomain.Registered = value));
            builder.AddComponentParameter(133, "CheckedExpression", (Expression<Func<bool>>)(() => ESEDomain.Registered));
            builder.CloseComponent();
            CloseRow(builder);
            builder.CloseRegion();

            // These two calls close tbody and table; the outer div stays open until after the
            // button.
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "d-flex justify-content-end");
            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "class", "btn btn-primary");
            builder.AddAttribute(17, "type", "button");
            // The button has type "button", so a click runs only AddESEDomain and never submits an
            // enclosing form.
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddESEDomain));
            builder.AddContent(19, "Add");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Passing false for autocompleteOff leaves the Autocomplete parameter unset, so SfTextBox
        /// keeps its own default.
        /// </summary>
        private void AddTextRow(RenderTreeBuilder builder, int sequence, string label, string value, Action<string> setValue, Expression<Func<string>> valueExpression, bool autocompleteOff)
        {
            builder.OpenRegion(sequence);
            OpenRow(builder, label);
            AddTextBox(builder, value, setValue, valueExpression, autocompleteOff, null);
            CloseRow(builder);
            builder.CloseRegion();
        }

        /// <summary>
        /// Passes autocompleteOff as true and the current inputType, so the box is masked unless
        /// the eye button has switched it to plain text.
        /// </summary>
        private void AddPasswordRow(RenderTreeBuilder builder, int sequence, string label, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            OpenRow(builder, label);
            builder.OpenElement(120, "div");
            // Clicks and key presses inside the wrapper, including on the eye button, do not
            // propagate to enclosing elements.
            builder.AddEventStopPropagationAttribute(121, "onclick", true);
            builder.AddEventStopPropagationAttribute(122, "onkeydown", true);
            builder.AddAttribute(123, "class", "position-relative absolute-text-button-wrapper show-password");
            builder.OpenElement(124, "button");
            builder.AddAttribute(125, "type", "button");
            builder.AddAttribute(126, "class", "btn btn-sm position-absolute show-password-button");
            builder.AddAttribute(127, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowPassword));
            // With inputType Password the button shows "Show password" and the fa-eye icon; with
            // Text it shows "Hide password" and fa-eye-slash.
            builder.AddAttribute(128, "title", inputType == InputType.Password ? "Show password" : "Hide password");
            builder.OpenElement(129, "i");
            builder.AddAttribute(130, "class", "fas " + (inputType == InputType.Password ? "fa-eye" : "fa-eye-slash"));
            builder.CloseElement();
            builder.CloseElement();
            AddTextBox(builder, value, setValue, valueExpression, true, inputType);
            builder.CloseElement();
            CloseRow(builder);
            builder.CloseRegion();
        }

        /// <summary>
        /// Leaves the tr and the second td open, so the caller must add the input and then call
        /// CloseRow, which closes exactly those two elements. The label cell spans 2 columns and
        /// the input cell spans 3.
        /// </summary>
        private void OpenRow(RenderTreeBuilder builder, string label)
        {
            builder.OpenElement(100, "tr");
            builder.OpenElement(101, "td");
            builder.AddAttribute(102, "colspan", "2");
            builder.AddContent(103, label);
            builder.CloseElement();
            builder.OpenElement(104, "td");
            builder.AddAttribute(105, "colspan", "3");
        }

        private void CloseRow(RenderTreeBuilder builder)
        {
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// A null type leaves the Type parameter unset, as AddTextRow does. The optional parameters
        /// 141 and 142 keep fixed sequence numbers whether or not they are emitted.
        /// </summary>
        private void AddTextBox(RenderTreeBuilder builder, string value, Action<string> setValue, Expression<Func<string>> valueExpression, bool autocompleteOff, InputType? type)
        {
            builder.OpenComponent<SfTextBox>(140);
            if (autocompleteOff)
            {
                builder.AddComponentParameter(141, "Autocomplete", AutoComplete.Off);
            }
            if (type.HasValue)
            {
                builder.AddComponentParameter(142, "Type", type.Value);
            }
            builder.AddComponentParameter(143, "Value", value);
            builder.AddComponentParameter(144, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(145, "ValueExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// Flips between Password and Text; any other value also becomes Password.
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
        /// <summary>
        /// The current object goes to the parent and is then replaced rather than cleared, so the
        /// parent keeps the filled instance. The inputs show empty values on the next render. The
        /// callback is awaited, so the object is replaced only after the parent has finished
        /// adding it.
        /// </summary>
        private async Task AddESEDomain()
        {
            await ESEAdded.InvokeAsync(ESEDomain);
            ESEDomain = new ESE();

        }
    }
}
