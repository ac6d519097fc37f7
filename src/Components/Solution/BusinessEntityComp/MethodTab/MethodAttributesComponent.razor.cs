/*
 * Renders an editing card for one Method's attributes: its name, UI name, two permission switches
 * and the pre-validation type. Each Syncfusion input is bound two-way. It gets the current value,
 * a ValueChanged or CheckedChanged callback that writes straight back into the Method, and an
 * expression naming the same property. The drop-down options are built once in OnInitialized and
 * read on every render. Nothing renders until the Method parameter is set.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.ViewModels;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;


namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.MethodTab
{
    public class MethodAttributesComponent : PelvevanSolutionComponentBase
    {

        #region Properties

        /// <summary>
        /// The object being edited. Every input writes into its properties directly, so any other
        /// holder of the same Method instance sees the changes at once, with no save step in this
        /// component.
        /// </summary>
        [Parameter]
        public Method Method { get; set; }

        #endregion Properties

        #region Fields

        /// <summary>
        /// Options for the validation type drop-down. Each entry pairs a description with a short
        /// code, and the selected entry's Value string is what gets written to
        /// Method.PreValidation.Type.
        /// </summary>
        private List<PelvevanComboBoxModel> validationType;

        #endregion Fields
    
        #region Init
    
        /// <summary>
        /// Runs once per component instance, so the option list is built one time and reused across
        /// later parameter updates and re-renders.
        /// </summary>
        protected override void OnInitialized()
        {

            validationType = new List<PelvevanComboBoxModel>
            {
                new PelvevanComboBoxModel("User Interface: Validation should always be done", "GUI"),
                new PelvevanComboBoxModel("Runtime: Validation is only done on execution", "RUN")
            };
        }

        /// <summary>
        /// Only defers to the base; nothing held here depends on the incoming parameters.
        /// </summary>
        protected override void OnParametersSet()

        {
            base.OnParametersSet();

        }
        #endregion Init

        #region Render

        /// <summary>
        /// Sequence numbers are literal constants per call site, and Blazor's diff uses them to
        /// match frames between renders. Keep them unique and fixed when adding or moving elements.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no Method there is nothing to bind to, so the component renders empty instead
            // of reading properties of null.
            if (Method == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card w-100");
            builder.AddMarkupContent(2, "<div class=\"card-header font-weight-bold\">\n            Attributes\n        </div>\n        ");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-body");
            builder.OpenElement(5, "table");
            builder.AddAttribute(6, "class", "table table-sm table-valign-center");
            builder.OpenElement(7, "tbody");

            builder.OpenElement(8, "tr");
            // Each row holds two label and input pairs, with an empty cell separating the pairs.
            builder.AddMarkupContent(9, "<td>Name</td>\n                        ");
            builder.OpenElement(10, "td");
            builder.OpenComponent<SfTextBox>(11);
            // Value, ValueChanged and ValueExpression together make the two-way binding. The
            // expression identifies the bound field, for example for form validation.
            builder.AddComponentParameter(12, "Value", Method.Name);
            builder.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Method.Name = value));
            builder.AddComponentParameter(14, "ValueExpression", (Expression<Func<string>>)(() => Method.Name));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(15, "\n                        <td></td>\n                        ");
            builder.AddMarkupContent(16, "<td>Allow from Linked List</td>\n                        ");
            builder.OpenElement(17, "td");
            builder.OpenComponent<SfSwitch<bool>>(18);
            builder.AddComponentParameter(19, "Checked", Method.AllowFromLinkedList);
            builder.AddComponentParameter(20, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Method.AllowFromLinkedList = value));
            builder.AddComponentParameter(21, "CheckedExpression", (Expression<Func<bool>>)(() => Method.AllowFromLinkedList));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(22, "\n                    ");

            builder.OpenElement(23, "tr");
            builder.AddMarkupContent(24, "<td>UI Name</td>\n                        ");
            builder.OpenElement(25, "td");
            builder.OpenComponent<SfTextBox>(26);
            // Shows the method's Name as the hint text, so an empty UI Name field still displays
            // the name it belongs to.
            builder.AddComponentParameter(27, "Placeholder", Method.Name);
            builder.AddComponentParameter(28, "Value", Method.UiName);
            builder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Method.UiName = value));
            builder.AddComponentParameter(30, "ValueExpression", (Expression<Func<string>>)(() => Method.UiName));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(31, "\n                        <td></td>\n                        ");
            builder.AddMarkupContent(32, "<td>Allow from Editor</td>\n                        ");
            builder.OpenElement(33, "td");
            builder.OpenComponent<SfSwitch<bool>>(34);
            builder.AddComponentParameter(35, "Checked", Method.AllowFromEditor);
            builder.AddComponentParameter(36, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Method.AllowFromEditor = value));
            builder.AddComponentParameter(37, "CheckedExpression", (Expression<Func<bool>>)(() => Method.AllowFromEditor));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(38, "\n                    ");

            builder.OpenElement(39, "tr");
            builder.AddMarkupContent(40, "<td>Validation Type</td>\n                        ");
            builder.OpenElement(41, "td");
            builder.OpenComponent<SfDropDownList<string, PelvevanComboBoxModel>>(42);
            builder.AddComponentParameter(43, "DataSource", (IEnumerable<PelvevanComboBoxModel>)validationType);
            // Both the current value and the callback go through PreValidation.Type, so the choice
            // is stored as the option's code string, not its description.
            builder.AddComponentParameter(44, "Value", Method.PreValidation.Type);
            builder.AddComponentParameter(45, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Method.PreValidation.Type = value));
            builder.AddComponentParameter(46, "ValueExpression", (Expression<Func<string>>)(() => Method.PreValidation.Type));
            builder.AddComponentParameter(47, "ChildContent", (RenderFragment)(childBuilder =>
            {
                // Maps the drop-down to PelvevanComboBoxModel by the property names "Value" and
                // "Text", so renaming those properties breaks the mapping silently.
                childBuilder.OpenComponent<DropDownListFieldSettings>(48);
                childBuilder.AddComponentParameter(49, "Value", "Value");
                childBuilder.AddComponentParameter(50, "Text", "Text");
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            // Pads this row to the same four cells as the two rows above it.
            builder.AddMarkupContent(51, "\n                        <td></td>\n                        <td></td>");
            builder.CloseElement();

            // Closes tbody, table, card-body and the outer card div, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion Render
    }
}
