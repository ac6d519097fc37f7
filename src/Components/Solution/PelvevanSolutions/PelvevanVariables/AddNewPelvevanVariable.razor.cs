/*
 * Renders a "+" button that opens a modal Syncfusion dialog where the user enters a plain variable
 * name and value, and passes the resulting SolutionVariable to the parent via OnVariableAdd.
 * Opening the dialog replaces Variable with a new instance bound two-way to both text boxes.
 * Pressing Add runs AddVariable, which calls Validation to fill per-field error strings rendered
 * as red rows above the inputs. Only a passing entry is sent to the parent, after which the errors
 * are cleared and the dialog closes. OnParametersSet clears the name error whenever the parent
 * passes parameters again.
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
    public class AddNewPelvevanVariable : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Edited through the text boxes and swapped for a new instance on each open, so a variable
        /// already handed to the parent stops receiving input.
        /// </summary>
        private SolutionVariable Variable = new SolutionVariable();
        private bool showFileSelector = false;

        /// <summary>
        /// Invoked with Variable only when Validation succeeds.
        /// </summary>
        [Parameter]
        public EventCallback<SolutionVariable> OnVariableAdd { get; set; }
        /// <summary>
        /// Source of existing names for the duplicate check; a null value disables that check.
        /// </summary>
        [Parameter]
        public SolutionVariables SolutionVariables { get; set; }

        /// <summary>
        /// Bound to the dialog's Visible parameter and changed by the open button, the close and
        /// overlay handlers, and a successful add.
        /// </summary>
        private bool isVisible = false;
        /// <summary>
        /// An error row appears only while the matching string is non-empty.
        /// </summary>
        private string nameValidationErrors;
        private string valueValidationErrors;

        /// <summary>
        /// Sequence numbers here are fixed literals that must stay unique per builder so Blazor's
        /// diff can pair frames across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-between");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "btn btn-sm btn-primary");
            // Resets the model on every open, so the text boxes start blank instead of showing the
            // previous entry.
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                isVisible = true;
                Variable = new SolutionVariable();
            }));
            // Keeps the click from bubbling to onclick handlers on enclosing elements.
            builder.AddEventStopPropagationAttribute(6, "onclick", true);
            builder.AddAttribute(7, "title", "Add Variable");
            builder.AddMarkupContent(8, "<i class=\"fa fa-plus\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(10);
            builder.AddAttribute(11, "AllowDragging", true);
            builder.AddAttribute(12, "IsModal", true);
            builder.AddAttribute(13, "ShowCloseIcon", true);
            builder.AddAttribute(14, "Width", "40vw");
            builder.AddAttribute(15, "Visible", isVisible);
            // Syncs visibility changes made by the dialog itself back into isVisible, so a later
            // render does not force it open again.
            builder.AddAttribute(16, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => isVisible = value));
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<DialogEvents>(18);
                dialog.AddAttribute(19, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, () => isVisible = false));
                dialog.AddAttribute(20, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => isVisible = false));
                dialog.CloseComponent();

                dialog.OpenComponent<DialogTemplates>(22);
                dialog.AddAttribute(23, "Header", (RenderFragment)(header =>
                {
                    header.AddMarkupContent(24, "Add new Variable");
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
                    // Together with Value and ValueChanged, this tells the text box which property
                    // it is bound to.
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
                    content.OpenComponent<SfTextBox>(60);
                    content.AddAttribute(61, "Value", Variable.Value);
                    content.AddAttribute(62, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Variable.Value = value));
                    content.AddAttribute(63, "ValueExpression", (Expression<Func<string>>)(() => Variable.Value));
                    content.CloseComponent();
                    // Closes the cell, row, tbody and table; the outer div from sequence 26
                    // remains open and holds the Add button.
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();

                    content.OpenElement(65, "div");
                    content.AddAttribute(66, "class", "d-flex justify-content-end");
                    content.OpenElement(67, "button");
                    content.AddAttribute(68, "class", "btn btn-primary");
                    content.AddAttribute(69, "type", "button");
                    content.AddAttribute(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddVariable()));
                    content.AddContent(71, "Add");
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs on first render and whenever the parent supplies parameters again. Only the name
        /// error is cleared here, so a value error row stays until the next Validation or a
        /// successful add.
        /// </summary>
        protected override void OnParametersSet()
        {
            nameValidationErrors = "";
        }

        /// <summary>
        /// async void: the click lambda returns at the first await. For a valid entry the automatic
        /// render runs before the dialog is hidden and the errors are cleared, so the final
        /// StateHasChanged is what shows that result. For an invalid entry it redraws the error
        /// rows.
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
        /// Example: Name "", Value "" gives both "field is empty" messages and false. If the empty
        /// name also matches an existing variable named "", the name message is replaced by
        /// "Variable name exist".
        /// </summary>
        private bool Validation()
        {
            bool ret = true;
            nameValidationErrors = "";
            valueValidationErrors = "";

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
                if (SolutionVariables.Variables.Any(x => x.Name == Variable.Name))
                {
                    nameValidationErrors = "Variable name exist";
                    ret = false;
                }
            return ret;
        }
    }
}
