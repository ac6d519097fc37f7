/*
 * Renders a small "+" button that opens a modal Syncfusion dialog for entering a secret's name and
 * a masked value, and hands the finished SolutionVariable to the parent through OnVariableAdd.
 * Clicking the button swaps in a fresh Variable and shows the dialog, and the two text boxes bind
 * two-way to its Name and Value. The Add button runs AddVariable. AddVariable calls Validation,
 * which sets the error strings that are drawn as red rows above each field. Only when validation
 * passes is the parent callback awaited and the dialog hidden. The eye icon flips showPassword,
 * which switches the value box between password and plain text input.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using Pelvevan.Core;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Extensions;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.PelvevanVariables
{
    public class AddNewPelvevanSecret : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// The object the text boxes edit; it is replaced on every open, so an instance already
        /// passed to OnVariableAdd is no longer bound to the inputs.
        /// </summary>
        private SolutionVariable Variable = new SolutionVariable();
        private bool showFileSelector = false;

        /// <summary>
        /// Raised with Variable only after Validation returns true.
        /// </summary>
        [Parameter]
        public EventCallback<SolutionVariable> OnVariableAdd { get; set; }
        /// <summary>
        /// Existing variables used for the duplicate-name check; when null, that check is skipped.
        /// </summary>
        [Parameter]
        public SolutionVariables SolutionVariables { get; set; }

        /// <summary>
        /// Drives the dialog's Visible parameter; set by the open button, cleared by the dialog's
        /// close events and by a successful add.
        /// </summary>
        private bool isVisible = false;
        /// <summary>
        /// Null or empty means no error row is rendered for that field; Validation resets both to
        /// "" before checking.
        /// </summary>
        private string nameValidationErrors;
        private string valueValidationErrors;
        /// <summary>
        /// False renders the value box as a password input, so the secret is masked by default.
        /// </summary>
        private bool showPassword = false;

        /// <summary>
        /// The render tree is built by hand, so the sequence numbers must stay constant literals,
        /// unique within each builder, for the diffing to match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-between");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "btn btn-sm btn-primary");
            // Each open starts from a blank SolutionVariable, so the fields show empty rather than
            // the last entry.
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                isVisible = true;
                Variable = new SolutionVariable();
            }));
            // Stops the click from bubbling to any onclick handler on enclosing elements.
            builder.AddEventStopPropagationAttribute(6, "onclick", true);
            builder.AddAttribute(7, "title", "Add Secret");
            builder.AddMarkupContent(8, "<i class=\"fa fa-plus\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(10);
            builder.AddAttribute(11, "AllowDragging", true);
            builder.AddAttribute(12, "IsModal", true);
            builder.AddAttribute(13, "ShowCloseIcon", true);
            builder.AddAttribute(14, "Width", "40vw");
            builder.AddAttribute(15, "Visible", isVisible);
            // Writes the dialog's own visibility changes back into isVisible, so the next render
            // does not reopen a dialog the user closed.
            builder.AddAttribute(16, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => isVisible = value));
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogEvents>(18);
                // Closing from the icon and clicking the modal overlay both clear isVisible,
                // keeping the field in step with what the dialog shows.
                dialog.AddAttribute(19, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, () => isVisible = false));
                dialog.AddAttribute(20, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => isVisible = false));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogTemplates>(22);
                dialog.AddAttribute(23, "Header", (RenderFragment)(header =>
                {
                    header.AddMarkupContent(24, "Add new Secret");
                }));
                dialog.AddAttribute(25, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(26, "div");
                    content.OpenElement(27, "table");
                    content.AddAttribute(28, "class", "table table-sm table-valign-center");
                    content.OpenElement(29, "tbody");

                    if (!string.IsNullOrEmpty(nameValidationErrors))
                    {
                        content.OpenElement(30, "tr");
                        content.OpenElement(31, "td");
                        content.OpenElement(32, "span");
                        content.AddAttribute(33, "class", "text-danger");
                        content.AddContent(34, "* ");
                        content.AddContent(35, nameValidationErrors);
                        content.CloseElement();
                        content.CloseElement();
                        content.CloseElement();
                    }

                    content.OpenElement(36, "tr");
                    content.OpenElement(37, "td");
                    content.AddAttribute(38, "colspan", "2");
                    content.AddContent(39, "Name");
                    content.CloseElement();
                    content.OpenElement(41, "td");
                    content.AddAttribute(42, "colspan", "3");
                    content.OpenComponent<SfTextBox>(43);
                    content.AddAttribute(44, "Value", Variable.Name);
                    content.AddAttribute(45, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Variable.Name = value));
                    // ValueExpression completes the Value/ValueChanged pair, telling the text box
                    // which model field it is bound to.
                    content.AddAttribute(46, "ValueExpression", (Expression<Func<string>>)(() => Variable.Name));
                    content.CloseComponent();
                    content.CloseElement();
                    content.CloseElement();

                    if (!string.IsNullOrEmpty(valueValidationErrors))
                    {
                        content.OpenElement(47, "tr");
                        content.OpenElement(48, "td");
                        content.OpenElement(49, "span");
                        content.AddAttribute(50, "class", "text-danger");
                        content.AddContent(51, "* ");
                        content.AddContent(52, valueValidationErrors);
                        content.CloseElement();
                        content.CloseElement();
                        content.CloseElement();
                    }

                    content.OpenElement(53, "tr");
                    content.OpenElement(54, "td");
                    content.AddAttribute(55, "colspan", "2");
                    content.AddContent(56, "Value");
                    content.CloseElement();
                    content.OpenElement(58, "td");
                    content.AddAttribute(59, "colspan", "3");
                    content.OpenElement(60, "div");
                    content.AddAttribute(61, "class", "d-flex");
                    content.AddAttribute(62, "style", "position:relative;");
                    content.OpenComponent<SfTextBox>(63);
                    // Re-evaluated on every render, so toggling showPassword switches the input
                    // type in place without losing the typed value.
                    content.AddAttribute(64, "Type", showPassword ? InputType.Text : InputType.Password);
                    content.AddAttribute(65, "Value", Variable.Value);
                    content.AddAttribute(66, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Variable.Value = value));
                    content.AddAttribute(67, "ValueExpression", (Expression<Func<string>>)(() => Variable.Value));
                    content.CloseComponent();
                    content.OpenElement(69, "span");
                    content.AddAttribute(70, "class", "btn-sm");
                    // The icon is placed absolutely inside the relatively positioned flex div, so
                    // it sits over the right edge of the text box.
                    content.AddAttribute(71, "style", "position:absolute; left:93%;top:6%;");
                    content.OpenElement(72, "i");
                    content.AddAttribute(73, "class", "fas " + (!showPassword ? "fa-eye" : "fa-eye-slash") + " ");
                    content.AddAttribute(74, "style", "cursor:pointer");
                    content.AddAttribute(75, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showPassword = !showPassword));
                    content.CloseElement();
                    content.CloseElement();
                    // Closes the flex div, cell, row, tbody and table in that order; the outer div
                    // from sequence 26 stays open so the Add button is rendered inside it.
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();

                    content.OpenElement(77, "div");
                    content.AddAttribute(78, "class", "d-flex justify-content-end");
                    content.OpenElement(79, "button");
                    content.AddAttribute(80, "class", "btn btn-primary");
                    content.AddAttribute(81, "type", "button");
                    content.AddAttribute(82, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddVariable()));
                    content.AddContent(83, "Add");
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// async void: the click lambda returns at the first await. For a valid entry the
        /// framework's automatic render therefore runs before the errors are cleared and the dialog
        /// hidden, so the closing StateHasChanged is what shows those changes. On failure nothing
        /// is awaited and it simply redraws the new error rows.
        /// </summary>
        private async void AddVariable()
        {
            if (Validation())
            {
                await OnVariableAdd.InvokeAsync(Variable);
                nameValidationErrors = "";
                valueValidationErrors = "";
                isVisible = false;
            }
            StateHasChanged();
        }

        /// <summary>
        /// Checks run in order: empty name, empty value, then duplicate name. A later failure can
        /// overwrite an earlier name message. Example: Name "db", Value "x", existing names ["db"]
        /// gives nameValidationErrors "Variable name exist", an empty value error, and false.
        /// </summary>
        private bool Validation()
        {
            nameValidationErrors = "";
            valueValidationErrors = "";
            bool ret = true;

            if (string.IsNullOrEmpty(Variable.Name))
            {
                nameValidationErrors = "Variable name field is empty";
                ret = false;
            }

            if (string.IsNullOrEmpty(Variable.Value))
            {
                valueValidationErrors = "Variable value field is empty";
                ret = false;
            }

            if (SolutionVariables != null)
                if(SolutionVariables.Variables.Any(x=>x.Name == Variable.Name))
                {
                    nameValidationErrors = "Variable name exist";
                    ret = false;
                }

            return ret;
        }
    }
}
