/*
 * Renders an editor panel for the ESE entries of the cascaded Domains model: a clickable header,
 * then one block of labelled inputs per entry. Each text box and switch is two-way bound through a
 * value/changed/expression trio, and the change callbacks write straight into the ESE objects held
 * by Domains, so an edit updates that object graph in place. Two private fields carry UI state
 * from one render to the next: a collapse flag read by the header and body, and one input type
 * shared by every password box. If the ESE list is null or empty, nothing at all is rendered, not
 * even the header.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using BlazorMonaco;
using Syncfusion.Blazor.Grids;
using Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions;
using Microsoft.AspNetCore.Components.Server.Circuits;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent
{
    /// <summary>
    /// Builds its markup in code by overriding BuildRenderTree, and takes its data only from the
    /// "Domains" cascading value; it has no parameters of its own.
    /// </summary>
    public class ESEDomains : PelvevanSolutionComponentBase
    {
        #region parameters
        /// <summary>
        /// False means expanded. True hides the body with d-none and swaps the chevron. The header
        /// click flips it, and as a field it keeps its value across re-renders for the component's
        /// lifetime.
        /// </summary>
        bool toggleCollapse = false;
        /// <summary>
        /// A single value is shared by all entries, so revealing the password reveals it in every
        /// entry's password box at once. It starts as Password, so passwords are masked on first
        /// render.
        /// </summary>
        Syncfusion.Blazor.Inputs.InputType inputType = Syncfusion.Blazor.Inputs.InputType.Password;

        /// <summary>
        /// Matched by the cascade name "Domains", so an ancestor must supply a cascading value with
        /// that name and this type. Only the nested members are null-checked in BuildRenderTree;
        /// Domains itself is dereferenced first, so it must not be null when rendering.
        /// </summary>
        [CascadingParameter(Name = "Domains")]
        public Pelvevan.Models.EditModel.Solution.Domains Domains { get; set; }
        #endregion parameters

        /// <summary>
        /// Toggles between the two states: Password becomes Text and Text becomes Password, and any
        /// other value falls to Password. The eye button calls it through an EventCallback whose
        /// receiver is this component, so a re-render follows and the icon, title and Type
        /// attribute all pick up the new value.
        /// </summary>
        private void ShowPassword()
        {
            if(inputType == Syncfusion.Blazor.Inputs.InputType.Password)
            {
                inputType = Syncfusion.Blazor.Inputs.InputType.Text;
            }
            else
            {
                inputType = Syncfusion.Blazor.Inputs.InputType.Password;
            }
        }

        /// <summary>
        /// The integer passed to each builder call is a fixed sequence number that the diffing step
        /// uses to match frames between renders. Inside the loop every entry reuses the same
        /// numbers, which is expected because they identify a position in source, not an instance.
        /// New elements need their own unique literal numbers in source order rather than computed
        /// ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Short-circuit order matters: ESEDomains is checked before ESE, and ESE before Count,
            // so a null at either level stops evaluation instead of throwing. A null or empty list
            // skips the whole block, and the panel then renders nothing.
            if (Domains.ESEDomains != null && Domains.ESEDomains.ESE !=null && Domains.ESEDomains.ESE.Count > 0)
            {
                // Outer bordered container that holds the header and body; it is closed last,
                // after the loop.
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "border mt-1 rounded-lg");
                __builder.OpenElement(2, "div");
                __builder.AddAttribute(3, "class", "bg-gray-light d-flex justify-content-between p-1");
                // The click flips toggleCollapse inside the lambda. Because the callback's
                // receiver is this component, it re-renders afterwards and both the chevron class
                // and the body's d-none class update. Example: false becomes true, the body is
                // hidden and the chevron points down.
                __builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => toggleCollapse = !toggleCollapse));
                __builder.AddAttribute(5, "style", "cursor:pointer; min-height:30px;");
                __builder.AddMarkupContent(6, "<div class=\"d-flex justify-content-between pelvevan-solution-title\"><div class=\"align-self-center font-weight-bold\">\n                    ESEDomains\n                </div></div>\n            ");
                __builder.OpenElement(7, "div");
                __builder.AddAttribute(8, "class", "d-flex justify-content-center align-items-center");
                __builder.OpenElement(9, "i");
                // Chevron points up while expanded (toggleCollapse false) and down while
                // collapsed.
                __builder.AddAttribute(10, "class", "fas fa-xs mr-4 " + (toggleCollapse ? "fa-chevron-down" : "fa-chevron-up"));
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(11, "\n\n        ");
                __builder.OpenElement(12, "div");
                // Collapsing only adds the Bootstrap d-none class, so the entry rows and their
                // input components are still rendered and kept in the tree, just not displayed.
                // Typed values therefore survive collapse and expand.
                __builder.AddAttribute(13, "class", toggleCollapse == true ? "d-none" : "");
                __builder.OpenElement(14, "div");
                __builder.AddAttribute(15, "class", "m-0 p-0");

    // One block per ESE entry. Each iteration gets its own ese variable, so every lambda below
    // captures that iteration's entry and writes back to the right object, not to the last one in
    // the list.
    foreach (Pelvevan.Models.EditModel.Solution.ESE ese in Domains.ESEDomains.ESE)
            {
                            // Wrapper for one entry; its bottom border separates entries, and it
                            // is closed at the end of each iteration.
                            __builder.OpenElement(16, "div");
                            __builder.AddAttribute(17, "class", "border-bottom col pb-2 pt-1");
                            __builder.OpenElement(18, "div");
                            __builder.AddAttribute(19, "class", "row p-0 mt-1");
                            __builder.OpenElement(20, "div");
                            __builder.AddAttribute(21, "class", "col-4 align-self-center");
                            __builder.AddContent(22, "Identifier");
                            __builder.CloseElement();
                            __builder.AddMarkupContent(23, "\n                            ");
                            __builder.OpenElement(24, "div");
                            __builder.AddAttribute(25, "class", "col-8");
                            // Each row follows the same layout, a col-4 label beside a col-8
                            // input, and binds the input with Value, ValueChanged and
                            // ValueExpression together.
                            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(26);
                            __builder.AddAttribute(27, "Value", ese.Identifier);
                            // Writes the typed string into the entry's property. Because this
                            // component is the receiver, a re-render follows, and it passes the
                            // stored value back as Value.
                            __builder.AddAttribute(28, "ValueChanged", EventCallback.Factory.Create<String>(this, __value => ese.Identifier = __value));
                            // Identifies the bound property as an expression, which Blazor forms
                            // use to build the field identifier for validation messages when the
                            // input sits inside an EditForm.
                            __builder.AddAttribute(29, "ValueExpression", (Expression<Func<String>>)(() => ese.Identifier));
                            __builder.CloseComponent();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(30, "\n\n                        ");
                            __builder.OpenElement(31, "div");
                            __builder.AddAttribute(32, "class", "row p-0 mt-1");
                            __builder.OpenElement(33, "div");
                            __builder.AddAttribute(34, "class", "col-4 align-self-center");
                            __builder.AddContent(35, "OleDBConnectionString");
                            __builder.CloseElement();
                            __builder.AddMarkupContent(36, "\n                            ");
                            __builder.OpenElement(37, "div");
                            __builder.AddAttribute(38, "class", "col-8");
                            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(39);
                            __builder.AddAttribute(40, "Value", ese.OleDBConnectionString);
                            __builder.AddAttribute(41, "ValueChanged", EventCallback.Factory.Create<String>(this, __value => ese.OleDBConnectionString = __value));
                            __builder.AddAttribute(42, "ValueExpression", (Expression<Func<String>>)(() => ese.OleDBConnectionString));
                            __builder.CloseComponent();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(43, "\n\n                        ");
                            __builder.OpenElement(44, "div");
                            __builder.AddAttribute(45, "class", "row p-0 mt-1");
                            __builder.OpenElement(46, "div");
                            __builder.AddAttribute(47, "class", "col-4 align-self-center");
                            __builder.AddContent(48, "OleDBType");
                            __builder.CloseElement();
                            __builder.AddMarkupContent(49, "\n                            ");
                            __builder.OpenElement(50, "div");
                            __builder.AddAttribute(51, "class", "col-8");
                            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(52);
                            __builder.AddAttribute(53, "Value", ese.OleDBType);
                            __builder.AddAttribute(54, "ValueChanged", EventCallback.Factory.Create<String>(this, __value => ese.OleDBType = __value));
                            __builder.AddAttribute(55, "ValueExpression", (Expression<Func<String>>)(() => ese.OleDBType));
                            __builder.CloseComponent();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(56, "\n\n                        ");
                            __builder.OpenElement(57, "div");
                            __builder.AddAttribute(58, "class", "row p-0 mt-1");
                            __builder.OpenElement(59, "div");
                            __builder.AddAttribute(60, "class", "col-4 align-self-center");
                            __builder.AddContent(61, "ServiceURL");
                            __builder.CloseElement();
                            __builder.AddMarkupContent(62, "\n                            ");
                            __builder.OpenElement(63, "div");
                            __builder.AddAttribute(64, "class", "col-8");
                            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(65);
                            __builder.AddAttribute(66, "Value", ese.ServiceURL);
                            __builder.AddAttribute(67, "ValueChanged", EventCallback.Factory.Create<String>(this, __value => ese.ServiceURL = __value));
                            __builder.AddAttribute(68, "ValueExpression", (Expression<Func<String>>)(() => ese.ServiceURL));
                            __builder.CloseComponent();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(69, "\n\n                        ");
                            __builder.OpenElement(70, "div");
                            __builder.AddAttribute(71, "class", "row p-0 mt-1");
                            __builder.OpenElement(72, "div");
                            __builder.AddAttribute(73, "class", "col-4 align-self-center");
                            __builder.AddContent(74, "ServiceDomain");
                            __builder.CloseElement();
                            __builder.AddMarkupContent(75, "\n                            ");
                            __builder.OpenElement(76, "div");
                            __builder.AddAttribute(77, "class", "col-8");
                            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(78);
                            __builder.AddAttribute(79, "Value", ese.ServiceDomain);
                            __builder.AddAttribute(80, "ValueChanged", EventCallback.Factory.Create<String>(this, __value => ese.ServiceDomain = __value));
                            __builder.AddAttribute(81, "ValueExpression", (Expression<Func<String>>)(() => ese.ServiceDomain));
                            __builder.CloseComponent();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(82, "\n\n                         ");
                            __builder.OpenElement(83, "div");
                            __builder.AddAttribute(84, "class", "row p-0 mt-1");
                            __builder.OpenElement(85, "div");
                            __builder.AddAttribute(86, "class", "col-4 align-self-center");
                            __builder.AddContent(87, "ServiceDomain");
                            __builder.CloseElement();
                            __builder.AddMarkupContent(88, "\n                            ");
                            __builder.OpenElement(89, "div");
                            __builder.AddAttribute(90, "class", "col-8");
                            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(91);
                            __builder.AddAttribute(92, "Value", ese.ServiceDomain);
                            __builder.AddAttribute(93, "ValueChanged", EventCallback.Factory.Create<String>(this, __value => ese.ServiceDomain = __value));
                            __builder.AddAttribute(94, "ValueExpression", (Expression<Func<String>>)(() => ese.ServiceDomain));
                            __builder.CloseComponent();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(95, "\n\n                        ");
                            __builder.OpenElement(96, "div");
                            __builder.AddAttribute(97, "class", "row p-0 mt-1");
                            __builder.OpenElement(98, "div");
                            __builder.AddAttribute(99, "class", "col-4 align-self-center");
                            __builder.AddContent(100, "ServiceUserName");
                            __builder.CloseElement();
                            __builder.AddMarkupContent(101, "\n                            ");
                            __builder.OpenElement(102, "div");
                            __builder.AddAttribute(103, "class", "col-8");
                            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(104);
                            __builder.AddAttribute(105, "Value", ese.ServiceUserName);
                            __builder.AddAttribute(106, "ValueChanged", EventCallback.Factory.Create<String>(this, __value => ese.ServiceUserName = __value));
                            __builder.AddAttribute(107, "ValueExpression", (Expression<Func<String>>)(() => ese.ServiceUserName));
                            __builder.CloseComponent();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(108, "\n\n                        ");
                            __builder.OpenElement(109, "div");
                            __builder.AddAttribute(110, "class", "row p-0 mt-1");
                            __builder.OpenElement(111, "div");
                            __builder.AddAttribute(112, "class", "col-4 align-self-center");
                            __builder.AddContent(113, "ServicePassword");
                            __builder.CloseElement();
                            __builder.AddMarkupContent(114, "\n                            ");
                            __builder.OpenElement(115, "div");
                            __builder.AddAttribute(116, "class", "col-8");
                            __builder.OpenElement(117, "div");
                            // Click and keydown events stop at this wrapper, so clicks on the eye
                            // button and keystrokes in the password box do not bubble to handlers
                            // on outer elements.
                            __builder.AddEventStopPropagationAttribute(118, "onclick", true);
                            __builder.AddEventStopPropagationAttribute(119, "onkeydown", true);
                            __builder.AddAttribute(120, "class", "position-relative absolute-text-button-wrapper show-password");
                            __builder.OpenElement(121, "button");
                            // An explicit button type keeps the eye button from acting as a submit
                            // button if the panel sits inside a form, where a button without a
                            // type defaults to submit.
                            __builder.AddAttribute(122, "type", "button");
                            __builder.AddAttribute(123, "class", "btn btn-sm position-absolute show-password-button");
                            // Flips the shared inputType, which changes the password box of every
                            // entry, not only this one.
                            __builder.AddAttribute(124, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowPassword()));
                            // Title and icon describe the action offered: while masked they read
                            // "Show password" with an eye, and while shown "Hide password" with a
                            // crossed eye.
                            __builder.AddAttribute(125, "title", inputType == Syncfusion.Blazor.Inputs.InputType.Password ? "Show password" : "Hide password");
                            __builder.OpenElement(126, "i");
                            __builder.AddAttribute(127, "class", "fas " + (inputType == Syncfusion.Blazor.Inputs.InputType.Password ? "fa-eye" : "fa-eye-slash"));
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(128, "\n                                    ");
                            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(129);
                            // Password masks the typed characters and Text shows them in plain
                            // form. The value comes from the shared field, so all password boxes
                            // stay in the same state.
                            __builder.AddAttribute(130, "Type", inputType);
                            __builder.AddAttribute(131, "Value", ese.ServicePassword);
                            __builder.AddAttribute(132, "ValueChanged", EventCallback.Factory.Create<String>(this, __value => ese.ServicePassword = __value));
                            __builder.AddAttribute(133, "ValueExpression", (Expression<Func<String>>)(() => ese.ServicePassword));
                            __builder.CloseComponent();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(134, "\n\n                        ");
                            __builder.OpenElement(135, "div");
                            __builder.AddAttribute(136, "class", "row p-0 mt-1");
                            __builder.OpenElement(137, "div");
                            __builder.AddAttribute(138, "class", "col-4 align-self-center");
                            __builder.AddContent(139, "AuthenticationMode");
                            __builder.CloseElement();
                            __builder.AddMarkupContent(140, "\n                            ");
                            __builder.OpenElement(141, "div");
                            __builder.AddAttribute(142, "class", "col-8");
                            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(143);
                            __builder.AddAttribute(144, "Value", ese.AuthenticationMode);
                            __builder.AddAttribute(145, "ValueChanged", EventCallback.Factory.Create<String>(this, __value => ese.AuthenticationMode = __value));
                            __builder.AddAttribute(146, "ValueExpression", (Expression<Func<String>>)(() => ese.AuthenticationMode));
                            __builder.CloseComponent();
                            __builder.CloseElement();
                            __builder.CloseElement();
                            __builder.AddMarkupContent(147, "\n\n                         ");
                            __builder.OpenElement(148, "div");
                            __builder.AddAttribute(149, "class", "row p-0 mt-1");
                            __builder.OpenElement(150, "div");
                            __builder.AddAttribute(151, "class", "col-4 align-self-center");
                            __builder.AddContent(152, "Registered");
                            __builder.CloseElement();
                            __builder.AddMarkupContent(153, "\n                            ");
                            __builder.OpenElement(154, "div");
                            __builder.AddAttribute(155, "class", "col-8");
                            // The Registered flag uses a switch bound through Checked,
                            // CheckedChanged and CheckedExpression, the same trio the text boxes
                            // use but typed as Boolean.
                            __builder.OpenComponent<Syncfusion.Blazor.Buttons.SfSwitch<Boolean>>(156);
                            __builder.AddAttribute(157, "Checked", ese.Registered);
                            // Stores the new switch state in the entry; the receiver is this
                            // component, so a re-render follows and the switch shows the stored
                            // value.
                            __builder.AddAttribute(158, "CheckedChanged", EventCallback.Factory.Create<Boolean>(this, __value => ese.Registered = __value));
                            __builder.AddAttribute(159, "CheckedExpression", (Expression<Func<Boolean>>)(() => ese.Registered));
                            __builder.CloseComponent();
                            __builder.CloseElement();
                            __builder.CloseElement();
                       // Closes the per-entry wrapper so the next iteration starts a sibling
                       // block.
                       __builder.CloseElement();
                    }
                // Closes the inner list div, the body div and the outer container in reverse order
                // of opening. Every open must be matched by a close, or the render tree is built
                // with the wrong nesting.
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();

            }



        }


    }
}
