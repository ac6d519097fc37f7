/*
 * Renders two editable cards, one for the plain variables and one for the secrets of
 * OriginalSolution, building the markup by hand with RenderTreeBuilder under a cascading value
 * named "Solution". OnParametersSet makes sure both collections exist, and FillVariables wraps
 * each SolutionVariable in a VariableModel that holds that row's edit flag and error text. A row's
 * pen button switches it to text boxes, and its check button switches it back only when Validate
 * passes. Adds and removes change OriginalSolution's collections directly and then call
 * FillVariables, which rebuilds every wrapper and so clears every row's edit mode and error
 * message.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Application;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Services;
using Syncfusion.Blazor.Inputs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.PelvevanVariables
{
    public class PelvevanSolutionVariablesComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Per-row UI state around a SolutionVariable. Variable is the same object held in
        /// OriginalSolution's collection, so text box edits write straight into the solution.
        /// </summary>
        private class VariableModel
        { 
            public Pelvevan.Models.EditModel.Solution.SolutionVariable Variable { get; set; }
            public bool EditMode { get; set; }

            public string ErrorMessage { get; set; }
        }
        /// <summary>
        /// Both lists are replaced wholesale by FillVariables and are never edited item by item.
        /// </summary>
        private List<VariableModel> variableList=new List<VariableModel> ();
        private List<VariableModel> secretList= new List<VariableModel>();
        /// <summary>
        /// Mutated in place: null collections are replaced, and items are added, removed and
        /// edited.
        /// </summary>
        [Parameter]	public SASolutionEditModel OriginalSolution { get; set; } 
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
            builder.AddAttribute(1, "Name", "Solution");
            builder.AddAttribute(2, "Value", Solution);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                // OnParametersSet fills both collections in before rendering, so in practice both
                // cards render.
                if (OriginalSolution.SolutionVariables != null)
                {
                    // Sequences 4 and 5 each open a region in BuildCard, so both cards can reuse
                    // the same inner sequence numbers.
                    BuildCard(content, 4, false);
                }
                if (OriginalSolution.SolutionSecrets != null)
                {
                    BuildCard(content, 5, true);
                }
            }));
            builder.CloseComponent();
        }
        /// <summary>
        /// isSecret selects the title, the add component with its callback and target collection,
        /// and which wrapper list supplies the rows.
        /// </summary>
        private void BuildCard(RenderTreeBuilder builder, int sequence, bool isSecret)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col border rounded-lg p-2 solution-card-col");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "border rounded-lg p-2 solution-card-inner");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex justify-content-between align-items-center");
            builder.AddMarkupContent(6, isSecret ? "<strong>Pelvevan Secret</strong>" : "<strong>Pelvevan Variables</strong>");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "mr-2");
            if (isSecret)
            {
                builder.OpenComponent<AddNewPelvevanSecret>(9);
                builder.AddAttribute(10, "OnVariableAdd", EventCallback.Factory.Create<Pelvevan.Models.EditModel.Solution.SolutionVariable>(this, AddPelvevanSecret));
                // Receives the same collection instance that AddPelvevanSecret appends to.
                builder.AddAttribute(11, "SolutionVariables", OriginalSolution.SolutionSecrets);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<AddNewPelvevanVariable>(12);
                builder.AddAttribute(13, "OnVariableAdd", EventCallback.Factory.Create<Pelvevan.Models.EditModel.Solution.SolutionVariable>(this, AddPelvevanVariable));
                builder.AddAttribute(14, "SolutionVariables", OriginalSolution.SolutionVariables);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
            // Each row calls BuildItem with sequence 15, which opens its own region so row
            // contents do not clash. With no key set, rows are matched by position when the tree
            // is diffed.
            foreach (var item in isSecret ? secretList : variableList)
            {
                BuildItem(builder, 15, item, isSecret);
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
        private void BuildItem(RenderTreeBuilder builder, int sequence, VariableModel item, bool isSecret)
        {
            // Picked once per row; the lambda captures this row's wrapper, so the button toggles
            // only this row.
            Action editClicked = isSecret ? () => SecretEditButtonClicked(item) : () => VariableEditButtonClicked(item);
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "item-group border rounded-lg p-2 solution-card-inner");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row p-0 mt-1 d-flex");
            // The error row is emitted only when ErrorMessage is non-empty; its enclosing div is
            // always emitted.
            if (!string.IsNullOrEmpty(item.ErrorMessage))
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "col-12 text-danger");
                builder.AddContent(6, "* ");
                builder.AddContent(7, item.ErrorMessage);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "row p-0 mt-1");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "col-4 align-self-center");
            builder.AddContent(12, "Name");
            builder.CloseElement();
            // In edit mode the name label becomes a bound text box and the pen icon becomes a
            // check icon. Clicking the check runs validation before the row leaves edit mode.
            if (item.EditMode)
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "col-7");
                // The setter writes into the shared SolutionVariable on every ValueChanged, so
                // OriginalSolution holds the new name even while validation still fails.
                AddTextBox(builder, 15, item.Variable.Name, value => item.Variable.Name = value, () => item.Variable.Name, null);
                builder.CloseElement();
                AddIconButton(builder, 16, "Edit Variable", "fas fa-check text-success", editClicked);
            }
            else
            {
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "col-7");
                builder.AddContent(19, item.Variable.Name);
                builder.CloseElement();
                AddIconButton(builder, 20, "Edit Variable", "fas fa-pen text-success", editClicked);
            }
            builder.CloseElement();
            builder.AddMarkupContent(21, "<div class=\"row p-0 mt-1 d-flex\"></div>");

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "row p-0 mt-1");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "col-4 align-self-center");
            builder.AddContent(26, "Value");
            builder.CloseElement();
            // In edit mode an empty col-1 takes the delete button's place, so a row cannot be
            // deleted while it is being edited.
            if (item.EditMode)
            {
                if (isSecret)
                {
                    BuildSecretValueEditor(builder, 27, item);
                }
                else
                {
                    builder.OpenElement(28, "div");
                    builder.AddAttribute(29, "class", "col-7");
                    AddTextBox(builder, 30, item.Variable.Value, value => item.Variable.Value = value, () => item.Variable.Value, null);
                    builder.CloseElement();
                }
                builder.AddMarkupContent(31, "<div class=\"col-1\"></div>");
            }
            else
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "col-7");
                // Secrets are masked as one asterisk per character. Plain variables show their
                // value as is.
                builder.AddContent(34, isSecret ? SecretValueStar(item.Variable) : item.Variable.Value);
                builder.CloseElement();
                Action removeClicked = isSecret ? () => RemoveSecret(item.Variable) : () => RemoveVariable(item.Variable);
                AddIconButton(builder, 35, "Delete Variable", "fas fa-trash text-danger", removeClicked);
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
        /// <summary>
        /// Password box with an eye icon overlaid. showPassword is a single field on the component,
        /// so the toggle reveals or hides every secret row in edit mode at once.
        /// </summary>
        private void BuildSecretValueEditor(RenderTreeBuilder builder, int sequence, VariableModel item)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-7 d-flex");
            builder.AddAttribute(2, "style", "position:relative;");
            AddTextBox(builder, 3, item.Variable.Value, value => item.Variable.Value = value, () => item.Variable.Value, showPassword ? InputType.Text : InputType.Password);
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "style", "position:absolute; left:85%;top:6%;");
            builder.OpenElement(6, "i");
            builder.AddAttribute(7, "class", "fas " + (!showPassword ? "fa-eye" : "fa-eye-slash") + " ");
            builder.AddAttribute(8, "style", "cursor:pointer");
            // Created through EventCallback with this as receiver, so the component re-renders
            // after the flip and the input type and icon update together.
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showPassword = !showPassword));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
        /// <summary>
        /// A null type leaves SfTextBox's Type attribute unset. Value, ValueChanged and
        /// ValueExpression together make up the usual two-way binding trio.
        /// </summary>
        private void AddTextBox(RenderTreeBuilder builder, int sequence, string value, Action<string> setValue, Expression<Func<string>> valueExpression, InputType? type)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfTextBox>(0);
            if (type.HasValue)
            {
                builder.AddAttribute(1, "Type", type.Value);
            }
            builder.AddAttribute(2, "Value", value);
            // Because this is the receiver, the component re-renders after setValue runs.
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddAttribute(4, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseRegion();
        }
        /// <summary>
        /// Puts one button in a col-1 cell. iconClass is concatenated into raw markup.
        /// </summary>
        private void AddIconButton(RenderTreeBuilder builder, int sequence, string title, string iconClass, Action onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-1");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "class", "btn btn-sm  p-0");
            builder.AddAttribute(4, "title", title);
            // The EventCallback re-renders this component after onClick, which is why the edit
            // toggles need no explicit StateHasChanged.
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            builder.AddMarkupContent(6, "<i class=\"" + iconClass + "\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
        /// <summary>
        /// Runs whenever the parent supplies parameters. The FillVariables call then discards any
        /// row's edit state in progress.
        /// </summary>
        protected  override void OnParametersSet()
        {
            // After these two lines the rest of the component dereferences both collections
            // without null checks.
            OriginalSolution.SolutionVariables ??= new Pelvevan.Models.EditModel.Solution.SolutionVariables();
            OriginalSolution.SolutionSecrets ??= new Pelvevan.Models.EditModel.Solution.SolutionVariables();
            FillVariables();
        }
        /// <summary>
        /// Builds fresh lists whose wrappers reference the original SolutionVariable objects, each
        /// starting out of edit mode with no error.
        /// </summary>
        private void FillVariables()
        {
            variableList = new();
            secretList = new();
            foreach(var variable in OriginalSolution.SolutionVariables.Variables)
            {
               variableList.Add(new VariableModel() { Variable = variable, EditMode = false,ErrorMessage="" });  
            }
            foreach(var variable in OriginalSolution.SolutionSecrets.Variables)
            {
                secretList.Add(new VariableModel() { Variable = variable, EditMode = false,ErrorMessage="" });
            }
        }
        /// <summary>
        /// Shared by all secret editors; false renders the value as a password field.
        /// </summary>
        private bool showPassword = false;
        private bool showFileSelector = false;
        /// <summary>
        /// Entering edit mode is unconditional. Leaving it requires Validate to pass, and on
        /// failure the row stays in edit mode with the error shown.
        /// </summary>
        private void VariableEditButtonClicked(VariableModel variable)
        {
            if (variable.EditMode)
            {

                if (Validate(variable, false))
                {
                    variable.ErrorMessage="";
                    variable.EditMode = !variable.EditMode;
                }
               
            }
            else
            {
                variable.EditMode = !variable.EditMode;
            }
        }
        /// <summary>
        /// Same flow as VariableEditButtonClicked, except duplicates are checked against the
        /// secrets collection.
        /// </summary>
        private void SecretEditButtonClicked(VariableModel variable)
        {
            if (variable.EditMode)
            {
                if (variable.EditMode)
                {
                        if (Validate(variable, true))
                    {
                        variable.ErrorMessage = "";
                        variable.EditMode = !variable.EditMode;
                    }
                }
            }
            else
            {
                variable.EditMode = !variable.EditMode;
            }
        }
        /// <summary>
        /// Checks run in order and only the first failure is reported. For example, name "A" with
        /// an empty value yields "Value is Empty" and returns false.
        /// </summary>
        private bool Validate(VariableModel variable, bool isSecret = false)
        {
            bool isValid = true;
            // Clears any earlier error, so a passing check leaves ErrorMessage empty.
            variable.ErrorMessage = "";

            if (string.IsNullOrEmpty(variable.Variable.Name))
            {
                variable.ErrorMessage = "Name is empty";
                isValid = false;
            }
            else if (string.IsNullOrEmpty(variable.Variable.Value))
            {
                variable.ErrorMessage = "Value is Empty";
                isValid = false;
            }
            else
            {
                if (isSecret)
                {
                    // Name matching uses case-sensitive string.Equals within the secrets only, so
                    // a secret may share a name with a plain variable. ReferenceEquals skips the
                    // row's own object. With secrets "A" and "B", renaming the second to "A" gives
                    // "Name is existed".
                    if (OriginalSolution.SolutionSecrets.Variables.Any(x => x.Name.Equals(variable.Variable.Name) && !ReferenceEquals(x, variable.Variable)))
                    {
                        variable.ErrorMessage = "Name is existed";
                        isValid = false;
                    }
                }
                else
                {
                    // The same duplicate check against the plain variables, again skipping the
                    // row's own object.
                    if (OriginalSolution.SolutionVariables.Variables.Any(x => x.Name.Equals(variable.Variable.Name) && !ReferenceEquals(x, variable.Variable)))
                    {
                        variable.ErrorMessage = "Name is existed";
                        isValid = false;
                    }
                }
            }
            return isValid;
        }
        /// <summary>
        /// Returns one "*" per character of the value, so "abc" becomes "***" and the length of the
        /// secret stays visible.
        /// </summary>
        private string SecretValueStar(Pelvevan.Models.EditModel.Solution.SolutionVariable variable)
        {
            string retVal = "";
            string val=variable.Value;
            foreach (var item in val)
            {
                retVal+="*";
            }
            return retVal;
        }
        /// <summary>
        /// Removes by the object held in the row, then rebuilds all wrappers. Other rows therefore
        /// also leave edit mode and lose their errors.
        /// </summary>
        private void RemoveVariable(Pelvevan.Models.EditModel.Solution.SolutionVariable variable)
        {
            OriginalSolution.SolutionVariables.Variables.Remove(variable);
            FillVariables();
            // Called from the delete button's EventCallback, so this re-render request adds to the
            // automatic one.
            StateHasChanged();
        }
        private void RemoveSecret(Pelvevan.Models.EditModel.Solution.SolutionVariable variable)
        {
            OriginalSolution.SolutionSecrets.Variables.Remove(variable);
            FillVariables();
            StateHasChanged();
        }
        /// <summary>
        /// Invoked by AddNewPelvevanVariable through OnVariableAdd. The object is appended as
        /// given, with no validation here, and the rows are rebuilt.
        /// </summary>
        private void AddPelvevanVariable(Pelvevan.Models.EditModel.Solution.SolutionVariable variable)
        {
            OriginalSolution.SolutionVariables.Variables.Add(variable);
            FillVariables();
            StateHasChanged();
        }
        /// <summary>
        /// Secret counterpart of AddPelvevanVariable; appends to SolutionSecrets and rebuilds both
        /// lists.
        /// </summary>
        private void AddPelvevanSecret(Pelvevan.Models.EditModel.Solution.SolutionVariable variable)
        {
			OriginalSolution.SolutionSecrets.Variables.Add(variable);
			FillVariables();
            StateHasChanged();
        }
    }
}
