/*
 * Builds an editor card for one extended method of a business controller, laid out as a seven-row
 * table where each row pairs a field on the left with a toggle or preview on the right.
 * OnInitialized makes sure ExtendedMethod and its nested Method exist so the render code can bind
 * to them. OnParametersSetAsync then fills the method-name list from the business entity matching
 * the controller, copies icon and button style into private preview fields and defaults UiName to
 * Name. BuildRenderTree assembles the rows from small RenderFragment factories, each binding a
 * Syncfusion input directly to a property of the shared ExtendedMethod object through a value, a
 * change callback and an expression. The icon and button-style inputs also update private copies
 * on each keystroke, so the button preview in the last row can follow typing as well as committed
 * changes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.General.IconPicker;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.ViewModels;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Method = Pelvevan.Models.EditModel.Controller.Method;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.ExtendedMethodsComponents
{
    public class ExtendedMethodAttributeComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Controller being edited; its PelvevanBusinessEntities.PelvevanBusinessEntity.Name
        /// selects which entry of BeList supplies the method names.
        /// </summary>
        [Parameter]
        public BusinessControllerEditModel SBC { get; set; }

        /// <summary>
        /// Cascaded list of business entities, searched by name in OnParametersSetAsync.
        /// </summary>
        [CascadingParameter(Name = "BeList")]
        public List<BusinessEntityEditModel> BeList { get; set; }

        /// <summary>
        /// The extended method whose properties the inputs in the card read and write directly, so
        /// edits land on this cascaded instance itself.
        /// </summary>
        [CascadingParameter(Name = "ExtendedMethod")]
        public ExtendedMethod ExtendedMethod { get; set; }
        private ExtendedMethod origin;

        protected override void OnInitialized()
        {
            // Null-coalescing assignment creates the method and its nested Method when missing,
            // because the render fragments dereference ExtendedMethod.Method.Name and
            // ExtendedMethod.Method.Type.
            ExtendedMethod ??= new ExtendedMethod();
            ExtendedMethod.Method ??= new Method();

            if (ExtendedMethod.Method is null)
            {
                ExtendedMethod.Method = new Method();
            }
        }

        /// <summary>
        /// Runs on each parameter update. The body executes through Task.Run on a thread-pool
        /// thread, so the re-render it requests is marshalled back to the renderer through
        /// InvokeAsync.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            await Task.Run(() =>
            {
                // Matches by exact, case-sensitive name; if no entity matches, MethodNames keeps
                // its previous value (null on the first run), leaving the method drop-down without
                // data.
                var be = BeList.FirstOrDefault(x => x.Name == SBC.PelvevanBusinessEntities.PelvevanBusinessEntity.Name);
                if (be is not null)
                {
                    // Null-conditional chain: if the entity has no Methods or Method collection,
                    // MethodNames becomes null rather than an empty list.
                    MethodNames = be.Methods?.Method?.Select(x => x.Name).ToList();
                }

                // Only non-empty values overwrite the preview fields, so an empty Icon or
                // ButtonStyle leaves the preview with whatever it held before, initially an empty
                // string.
                if (!string.IsNullOrEmpty(ExtendedMethod.Icon))
                {
                    exMethodIcon = ExtendedMethod.Icon;
                }
                if (!string.IsNullOrEmpty(ExtendedMethod.ButtonStyle))
                {
                    exMethodButtonStyle = ExtendedMethod.ButtonStyle;
                }
                // A method named "Save" with no UI name gets "Save" as its UI name, which then
                // appears in the UI name box and as the preview caption.
                if(string.IsNullOrEmpty(ExtendedMethod.UiName))
                {
                    ExtendedMethod.UiName= ExtendedMethod.Name;
                }

                InvokeAsync(StateHasChanged);
            });
        }

        /// <summary>
        /// Filled from the matching business entity; the method drop-down uses it as its data
        /// source.
        /// </summary>
        public List<string> MethodNames;
        /// <summary>
        /// Fixed choices for the Type drop-down; text and value are identical, so the stored
        /// Method.Type equals the label shown.
        /// </summary>
        public List<PelvevanComboBoxModel> MethodTypes = new List<PelvevanComboBoxModel>
        {
            new PelvevanComboBoxModel("Method","Method"),
            new PelvevanComboBoxModel("Export","Export"),
            new PelvevanComboBoxModel("Print","Print"),
        };
        /// <summary>
        /// Preview-only copies of Icon and ButtonStyle, updated on each keystroke and by the icon
        /// picker, so the preview button can change before the text box commits its value.
        /// </summary>
        private string exMethodIcon = "";
        private string exMethodButtonStyle = "";

        /// <summary>
        /// Sequence numbers step by ten per row and the helpers wrap each cell in a region, so
        /// numbers inside the helpers can restart at zero without clashing and the diff stays
        /// stable across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The fragments below dereference both objects, so nothing is rendered until both
            // exist.
            if (ExtendedMethod is null || ExtendedMethod.Method is null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card w-100");
            // Static header markup added as one raw string.
            builder.AddMarkupContent(2, "<div class=\"card-header font-weight-bold\">Attributes</div>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-body");
            builder.OpenElement(5, "table");
            builder.AddAttribute(6, "class", "table table-sm table-valign-center");
            builder.OpenElement(7, "tbody");

            // Each row spans eleven columns: label 2 + input 3 + spacer 1 + label 2 + input 3.
            builder.OpenElement(10, "tr");
            AddLabel(builder, 11, "Method");
            AddCell(builder, 12, MethodDropDown());
            AddSpacer(builder, 13);
            AddLabel(builder, 14, "Update-Permission Required");
            AddCell(builder, 15, Switch(ExtendedMethod.UpdatePermissionsRequired, value => ExtendedMethod.UpdatePermissionsRequired = value, () => ExtendedMethod.UpdatePermissionsRequired));
            builder.CloseElement();

            builder.OpenElement(20, "tr");
            AddLabel(builder, 21, "Name");
            AddCell(builder, 22, TextBox(ExtendedMethod.Name, value => ExtendedMethod.Name = value, () => ExtendedMethod.Name));
            AddSpacer(builder, 23);
            AddLabel(builder, 24, "Show Inline");
            AddCell(builder, 25, Switch(ExtendedMethod.Inline, value => ExtendedMethod.Inline = value, () => ExtendedMethod.Inline));
            builder.CloseElement();

            builder.OpenElement(30, "tr");
            AddLabel(builder, 31, "UI Name");
            AddCell(builder, 32, UiNameTextBox());
            AddSpacer(builder, 33);
            AddLabel(builder, 34, "Allow Batch Execution");
            AddCell(builder, 35, Switch(ExtendedMethod.BatchExecutionAllowed, value => ExtendedMethod.BatchExecutionAllowed = value, () => ExtendedMethod.BatchExecutionAllowed));
            builder.CloseElement();

            builder.OpenElement(40, "tr");
            AddLabel(builder, 41, "Type");
            AddCell(builder, 42, TypeDropDown());
            AddSpacer(builder, 43);
            AddLabel(builder, 44, "Position Above");
            // Position Above shows a disabled, unbound text box, so nothing on ExtendedMethod
            // changes through it.
            AddCell(builder, 45, DisabledTextBox());
            builder.CloseElement();

            builder.OpenElement(50, "tr");
            AddLabel(builder, 51, "Confirmation Message");
            AddCell(builder, 52, TextBox(ExtendedMethod.ExecuteConfirmation, value => ExtendedMethod.ExecuteConfirmation = value, () => ExtendedMethod.ExecuteConfirmation));
            AddSpacer(builder, 53);
            AddLabel(builder, 54, "Icon Only");
            AddCell(builder, 55, Switch(ExtendedMethod.IconOnly, value => ExtendedMethod.IconOnly = value, () => ExtendedMethod.IconOnly));
            builder.CloseElement();

            builder.OpenElement(60, "tr");
            AddLabel(builder, 61, "Icon");
            AddCell(builder, 62, IconEditor());
            AddSpacer(builder, 63);
            AddLabel(builder, 64, "Icon First");
            AddCell(builder, 65, Switch(ExtendedMethod.IconFirst, value => ExtendedMethod.IconFirst = value, () => ExtendedMethod.IconFirst));
            builder.CloseElement();

            builder.OpenElement(70, "tr");
            AddLabel(builder, 71, "Button Style");
            // Besides binding ButtonStyle, the oninput handler copies each keystroke into
            // exMethodButtonStyle so the preview beside it updates while typing.
            AddCell(builder, 72, TextBox(ExtendedMethod.ButtonStyle, value => ExtendedMethod.ButtonStyle = value, () => ExtendedMethod.ButtonStyle, x => exMethodButtonStyle = x.Value.ToString()));
            AddSpacer(builder, 73);
            AddLabel(builder, 74, " Button Preview");
            AddCell(builder, 75, ButtonPreview());
            builder.CloseElement();

            // Closes tbody, table, the card-body div and the outer card div, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Writes a two-column label cell; the region gives the inner sequence numbers their own
        /// scope, so each call can reuse 0 to 2.
        /// </summary>
        private static void AddLabel(RenderTreeBuilder builder, int sequence, string text)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            builder.AddAttribute(1, "colspan", "2");
            builder.AddContent(2, text);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private static void AddSpacer(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            builder.AddAttribute(1, "colspan", "1");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Content cell spanning three columns, with the given fragment rendered inside the td.
        /// </summary>
        private static void AddCell(RenderTreeBuilder builder, int sequence, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            builder.AddAttribute(1, "colspan", "3");
            builder.AddContent(2, content);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Binds an SfSwitch both ways: Checked passes the current value, CheckedChanged runs the
        /// setter through an EventCallback so this component re-renders after a change, and
        /// CheckedExpression identifies the bound property.
        /// </summary>
        private RenderFragment Switch(bool value, Action<bool> setter, Expression<Func<bool>> expression) => builder =>
        {
            builder.OpenComponent<SfSwitch<bool>>(0);
            builder.AddComponentParameter(1, "Checked", value);
            builder.AddComponentParameter(2, "CheckedChanged", EventCallback.Factory.Create(this, setter));
            builder.AddComponentParameter(3, "CheckedExpression", expression);
            builder.CloseComponent();
        };

        /// <summary>
        /// Same binding pattern for SfTextBox; onInput is attached only when given, and skipping
        /// sequence number 1 otherwise is allowed because sequence numbers only need to increase.
        /// </summary>
        private RenderFragment TextBox(string value, Action<string> setter, Expression<Func<string>> expression, Action<ChangeEventArgs> onInput = null) => builder =>
        {
            builder.OpenComponent<SfTextBox>(0);
            if (onInput is not null)
            {
                builder.AddComponentParameter(1, "oninput", EventCallback.Factory.Create(this, onInput));
            }
            builder.AddComponentParameter(2, "Value", value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, setter));
            builder.AddComponentParameter(4, "ValueExpression", expression);
            builder.CloseComponent();
        };

        /// <summary>
        /// Uses the method Name as placeholder, so an empty UI name hints at the value it is
        /// defaulted to in OnParametersSetAsync.
        /// </summary>
        private RenderFragment UiNameTextBox() => builder =>
        {
            builder.OpenComponent<SfTextBox>(0);
            builder.AddComponentParameter(1, "Placeholder", ExtendedMethod.Name);
            builder.AddComponentParameter(2, "Value", ExtendedMethod.UiName);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ExtendedMethod.UiName = value));
            builder.AddComponentParameter(4, "ValueExpression", (Expression<Func<string>>)(() => ExtendedMethod.UiName));
            builder.CloseComponent();
        };

        private RenderFragment DisabledTextBox() => builder =>
        {
            builder.OpenComponent<SfTextBox>(0);
            builder.AddComponentParameter(1, "Enabled", false);
            builder.CloseComponent();
        };

        /// <summary>
        /// Selecting an entry writes the chosen name straight into ExtendedMethod.Method.Name; the
        /// choices come from MethodNames.
        /// </summary>
        private RenderFragment MethodDropDown() => builder =>
        {
            builder.OpenComponent<SfDropDownList<string, string>>(0);
            builder.AddComponentParameter(1, "DataSource", (IEnumerable<string>)MethodNames);
            builder.AddComponentParameter(2, "Value", ExtendedMethod.Method.Name);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ExtendedMethod.Method.Name = value));
            builder.AddComponentParameter(4, "ValueExpression", (Expression<Func<string>>)(() => ExtendedMethod.Method.Name));
            builder.CloseComponent();
        };

        /// <summary>
        /// The field settings map PelvevanComboBoxModel.Text to the displayed label and
        /// PelvevanComboBoxModel.Value to the stored string, so Method.Type holds the Value field
        /// ("Method", "Export" or "Print").
        /// </summary>
        private RenderFragment TypeDropDown() => builder =>
        {
            builder.OpenComponent<SfDropDownList<string, PelvevanComboBoxModel>>(0);
            builder.AddComponentParameter(1, "DataSource", (IEnumerable<PelvevanComboBoxModel>)MethodTypes);
            builder.AddComponentParameter(2, "Value", ExtendedMethod.Method.Type);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ExtendedMethod.Method.Type = value));
            builder.AddComponentParameter(4, "ValueExpression", (Expression<Func<string>>)(() => ExtendedMethod.Method.Type));
            // Field settings are supplied as ChildContent because the drop-down reads them from a
            // nested DropDownListFieldSettings component.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(fields =>
            {
                fields.OpenComponent<DropDownListFieldSettings>(0);
                fields.AddComponentParameter(1, "Text", "Text");
                fields.AddComponentParameter(2, "Value", "Value");
                fields.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Places the icon text box and the IconPicker side by side; the text box updates
        /// exMethodIcon on each keystroke, and a pick writes both Icon and exMethodIcon so model
        /// and preview stay in step.
        /// </summary>
        private RenderFragment IconEditor() => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex absolute-text-button-wrapper icon-picker");
            builder.AddContent(2, TextBox(ExtendedMethod.Icon, value => ExtendedMethod.Icon = value, () => ExtendedMethod.Icon, x => exMethodIcon = x.Value.ToString()));
            builder.OpenComponent<IconPicker>(3);
            builder.AddComponentParameter(4, "IconPicked", EventCallback.Factory.Create<string>(this, value =>
            {
                ExtendedMethod.Icon = value;
                exMethodIcon = value;
            }));
            builder.CloseComponent();
            builder.CloseElement();
        };

        private RenderFragment ButtonPreview() => builder =>
        {
            // With IconOnly set the caption is empty, leaving just the icon; otherwise UiName is
            // shown, e.g. UiName "Export CSV" with IconFirst set renders the icon followed by
            // "Export CSV".
            var caption = ExtendedMethod.IconOnly ? "" : ExtendedMethod.UiName;

            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            // Class is "btn" plus the preview style, e.g. style "btn-primary" renders class "btn
            // btn-primary"; an empty style leaves just "btn ".
            builder.AddAttribute(2, "class", "btn " + exMethodButtonStyle);
            builder.AddAttribute(3, "title", ExtendedMethod.Name);
            // IconFirst decides whether the i element precedes or follows the caption; the two
            // branches use distinct sequence numbers so the diff can tell them apart when the
            // switch flips.
            if (ExtendedMethod.IconFirst)
            {
                builder.OpenElement(4, "i");
                builder.AddAttribute(5, "class", exMethodIcon);
                builder.CloseElement();
                builder.AddContent(6, caption);
            }
            else
            {
                builder.AddContent(7, caption);
                builder.OpenElement(8, "i");
                builder.AddAttribute(9, "class", exMethodIcon);
                builder.CloseElement();
            }
            builder.CloseElement();
        };
    }
}
