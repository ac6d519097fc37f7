/*
 * Renders an editable panel for the Twilio entries of a cascaded Domains model: a clickable
 * header, then one block of labelled inputs per entry. Each input is two-way bound, so its change
 * callback writes the new value straight back onto the entry object and edits mutate the shared
 * Domains model in place. Two fields of component state shape the output: toggleCollapse hides the
 * body and flips the header chevron, and inputType switches every AuthToken box between masked and
 * plain text, flipped by ShowPassword. Nothing is rendered when TwilioDomains is null or its
 * Twilio list is null or empty.
 */
using BlazorMonaco.Languages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Models.EditModel.Solution;
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent
{
    public class TwilioDomains : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// The Name must match the Name of an ancestor's cascading value. BuildRenderTree reads
        /// Domains.TwilioDomains without checking Domains for null, so a value must be supplied
        /// before the first render.
        /// </summary>
        [CascadingParameter(Name = "Domains")]
        public Pelvevan.Models.EditModel.Solution.Domains Domains { get; set; }

        /// <summary>
        /// Starts false, so the list is shown expanded on first render. Only the header click
        /// changes it.
        /// </summary>
        bool toggleCollapse;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The empty checks below mean that an empty list produces no header at all, not an
            // empty collapsible panel.
            var twilioDomains = Domains.TwilioDomains;
            if (twilioDomains == null || twilioDomains.Twilio == null || twilioDomains.Twilio.Count == 0)
            {
                return;
            }

            // The integers are fixed sequence numbers that Blazor's diff uses to match frames
            // between renders. Inside the loop the same numbers repeat for each entry, so entries
            // are matched by their position in the list.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "border mt-1 rounded-lg");

            // Header that collapses or expands the list
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "bg-gray-light d-flex justify-content-between p-1");
            // The callback is created with this as receiver, so the component re-renders after the
            // flag flips. That re-render is what updates the chevron and the body's class.
            __builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => toggleCollapse = !toggleCollapse));
            __builder.AddAttribute(5, "style", "cursor:pointer; min-height:30px;");
            __builder.AddMarkupContent(6, "<div class=\"d-flex justify-content-between pelvevan-solution-title\"><div class=\"align-self-center font-weight-bold\">\n                    Twilio\n                </div></div>\n            ");
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "d-flex justify-content-center align-items-center");
            __builder.OpenElement(9, "i");
            // Worked case: with toggleCollapse false the class is "fas fa-xs mr-4 fa-chevron-up".
            // After one click it ends in fa-chevron-down and the body gets d-none.
            __builder.AddAttribute(10, "class", "fas fa-xs mr-4 " + (toggleCollapse ? "fa-chevron-down" : "fa-chevron-up"));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(11, "\n\n        ");

            __builder.OpenElement(12, "div");
            // Collapsing only adds a CSS class and does not skip rendering. The text boxes and
            // their component state stay in the render tree while hidden.
            __builder.AddAttribute(13, "class", toggleCollapse ? "d-none" : "");
            __builder.OpenElement(14, "div");
            __builder.AddAttribute(15, "class", "m-0 p-0");

            // Each iteration gets its own tw variable, so every setter lambda below writes to the
            // entry it was rendered for.
            foreach (var tw in twilioDomains.Twilio)
            {
                __builder.OpenElement(16, "div");
                __builder.AddAttribute(17, "class", "border-bottom col pb-2 pt-1");

                // Identifier
                __builder.OpenElement(18, "div");
                __builder.AddAttribute(19, "class", "row p-0 mt-1");
                __builder.OpenElement(20, "div");
                __builder.AddAttribute(21, "class", "col-4 align-self-center");
                __builder.AddContent(22, "Identifier");
                __builder.CloseElement();
                __builder.AddMarkupContent(23, "\n                            ");
                __builder.OpenElement(24, "div");
                __builder.AddAttribute(25, "class", "col-8");
                __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(26);
                __builder.AddComponentParameter(27, "Value", tw.Identifier);
                // The setter lambda assigns the box's new value to tw.Identifier. The trailing
                // tw.Identifier argument only lets the helper infer the string type.
                // ValueExpression tells the input which model property it is bound to.
                __builder.AddComponentParameter(28, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => tw.Identifier = __value, tw.Identifier)));
                __builder.AddComponentParameter(29, "ValueExpression", (Expression<Func<string>>)(() => tw.Identifier));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(30, "\n\n                        ");

                // AccountSid
                __builder.OpenElement(31, "div");
                __builder.AddAttribute(32, "class", "row p-0 mt-1");
                __builder.OpenElement(33, "div");
                __builder.AddAttribute(34, "class", "col-4 align-self-center");
                __builder.AddContent(35, "AccountSid");
                __builder.CloseElement();
                __builder.AddMarkupContent(36, "\n                            ");
                __builder.OpenElement(37, "div");
                __builder.AddAttribute(38, "class", "col-8");
                __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(39);
                __builder.AddComponentParameter(40, "Value", tw.AccountSid);
                // Same binding pattern as Identifier, targeting AccountSid on this entry.
                __builder.AddComponentParameter(41, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => tw.AccountSid = __value, tw.AccountSid)));
                __builder.AddComponentParameter(42, "ValueExpression", (Expression<Func<string>>)(() => tw.AccountSid));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(43, "\n\n                        ");

                // AuthToken with show/hide button
                __builder.OpenElement(44, "div");
                __builder.AddAttribute(45, "class", "row p-0 mt-1");
                __builder.OpenElement(46, "div");
                __builder.AddAttribute(47, "class", "col-4 align-self-center");
                __builder.AddContent(48, "AuthToken");
                __builder.CloseElement();
                __builder.AddMarkupContent(49, "\n                            ");
                __builder.OpenElement(50, "div");
                __builder.AddAttribute(51, "class", "col-8");
                __builder.OpenElement(52, "div");
                // Stopping propagation of click and keydown keeps the eye button's clicks and
                // typing in the token box from reaching handlers on enclosing elements.
                __builder.AddEventStopPropagationAttribute(53, "onclick", true);
                __builder.AddEventStopPropagationAttribute(54, "onkeydown", true);
                __builder.AddAttribute(55, "class", "position-relative absolute-text-button-wrapper show-password");
                __builder.OpenElement(56, "button");
                __builder.AddAttribute(57, "type", "button");
                __builder.AddAttribute(58, "class", "btn btn-sm position-absolute show-password-button");
                // ShowPassword changes component-wide state, so clicking the eye on any one entry
                // affects the AuthToken boxes of all entries.
                __builder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowPassword()));
                // The tooltip and icon describe the next action. While masked they read "Show
                // password" with fa-eye; once unmasked they read "Hide password" with
                // fa-eye-slash.
                __builder.AddAttribute(60, "title", inputType == Syncfusion.Blazor.Inputs.InputType.Password ? "Show password" : "Hide password");
                __builder.OpenElement(61, "i");
                __builder.AddAttribute(62, "class", "fas " + (inputType == Syncfusion.Blazor.Inputs.InputType.Password ? "fa-eye" : "fa-eye-slash"));
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(63, "\n                                    ");
                __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(64);
                // Every entry's AuthToken box receives the same inputType field, which is why they
                // all mask or unmask together.
                __builder.AddComponentParameter(65, "Type", inputType);
                __builder.AddComponentParameter(66, "Value", tw.AuthToken);
                __builder.AddComponentParameter(67, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => tw.AuthToken = __value, tw.AuthToken)));
                __builder.AddComponentParameter(68, "ValueExpression", (Expression<Func<string>>)(() => tw.AuthToken));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(69, "\n\n                        ");

                // PhoneNumber
                __builder.OpenElement(70, "div");
                __builder.AddAttribute(71, "class", "row p-0 mt-1");
                __builder.OpenElement(72, "div");
                __builder.AddAttribute(73, "class", "col-4 align-self-center");
                __builder.AddContent(74, "PhoneNumber");
                __builder.CloseElement();
                __builder.AddMarkupContent(75, "\n                            ");
                __builder.OpenElement(76, "div");
                __builder.AddAttribute(77, "class", "col-8");
                __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(78);
                __builder.AddComponentParameter(79, "Value", tw.PhoneNumber);
                // Same binding pattern as Identifier, targeting PhoneNumber on this entry.
                __builder.AddComponentParameter(80, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => tw.PhoneNumber = __value, tw.PhoneNumber)));
                __builder.AddComponentParameter(81, "ValueExpression", (Expression<Func<string>>)(() => tw.PhoneNumber));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(82, "\n\n                   \n\n                        ");

                // Main
                __builder.OpenElement(83, "div");
                __builder.AddAttribute(84, "class", "row p-0 mt-1");
                __builder.OpenElement(85, "div");
                __builder.AddAttribute(86, "class", "col-4 align-self-center");
                __builder.AddContent(87, "Main");
                __builder.CloseElement();
                __builder.AddMarkupContent(88, "\n                            ");
                __builder.OpenElement(89, "div");
                __builder.AddAttribute(90, "class", "col-8");
                __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(91);
                __builder.AddComponentParameter(92, "Value", tw.Main);
                // Same binding pattern as Identifier, targeting Main on this entry.
                __builder.AddComponentParameter(93, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback<string>(this, __value => tw.Main = __value, tw.Main)));
                __builder.AddComponentParameter(94, "ValueExpression", (Expression<Func<string>>)(() => tw.Main));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(95, "\n\n                        ");

                // Registered
                __builder.OpenElement(96, "div");
                __builder.AddAttribute(97, "class", "row p-0 mt-1");
                __builder.OpenElement(98, "div");
                __builder.AddAttribute(99, "class", "col-4 align-self-center");
                __builder.AddContent(100, "Registered");
                __builder.CloseElement();
                __builder.AddMarkupContent(101, "\n                            ");
                __builder.OpenElement(102, "div");
                __builder.AddAttribute(103, "class", "col-8");
                // The switch is bound like the text boxes, but through Checked, CheckedChanged and
                // CheckedExpression, and it writes a bool into tw.Registered.
                __builder.OpenComponent<Syncfusion.Blazor.Buttons.SfSwitch<bool>>(104);
                __builder.AddComponentParameter(105, "Checked", tw.Registered);
                __builder.AddComponentParameter(106, "CheckedChanged", EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback<bool>(this, __value => tw.Registered = __value, tw.Registered)));
                __builder.AddComponentParameter(107, "CheckedExpression", (Expression<Func<bool>>)(() => tw.Registered));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();

                // Closes the per-entry wrapper. Each iteration must close every element it opens
                // so the builder's nesting stays balanced across entries.
                __builder.CloseElement();
            }

            // These three closes end, in order, the m-0 container, the collapsible body and the
            // outer bordered div. The header was already closed before the body opened.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Flips inputType between Password and Text. Any other value would also become Password.
        /// It runs through an EventCallback, so the component re-renders and all token boxes and
        /// eye icons update.
        /// </summary>
        void ShowPassword()
        {
            if (this.inputType == Syncfusion.Blazor.Inputs.InputType.Password)
            {
                this.inputType = Syncfusion.Blazor.Inputs.InputType.Text;
            }
            else
            {
                this.inputType = Syncfusion.Blazor.Inputs.InputType.Password;
            }
        }
        /// <summary>
        /// Starts as Password, so auth tokens are masked on first render until the eye button is
        /// clicked.
        /// </summary>
        Syncfusion.Blazor.Inputs.InputType inputType = Syncfusion.Blazor.Inputs.InputType.Password;
    }
}
