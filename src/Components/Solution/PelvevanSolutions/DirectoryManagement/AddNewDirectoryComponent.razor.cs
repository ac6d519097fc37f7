/*
 * Renders an add button and a modal dialog where the name and path of a new SolutionDirectory are
 * entered. The path can also be picked from a FileSelectorComponent in directory mode. The button
 * resets Directory to a new instance and opens the dialog, and the text boxes write straight into
 * that instance through ValueChanged. The Add button runs AddDirectory, which calls Validation to
 * set per-field messages. The instance goes to OnDirectoryAdd and the dialog hides only when both
 * fields are non-empty. Because that same object is handed to the parent, the next opening
 * replaces it rather than editing the one already added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components.General.FileManagement;
using Pelvevan.Models.EditModel.Solution;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DirectoryManagement
{
    public class AddNewDirectoryComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Bound to the dialog's Visible. The plus button sets it true; closing, an overlay click
        /// or a successful add set it false.
        /// </summary>
        private bool isVisible;
        /// <summary>
        /// Set by Validation; a null or empty value hides the matching error row.
        /// </summary>
        private string nameValidationErrors;
        private string pathValidationErrors;
        /// <summary>
        /// The entry being edited. A new instance is created on each opening, so later edits never
        /// reach a directory already passed to OnDirectoryAdd.
        /// </summary>
        private SolutionDirectory Directory = new SolutionDirectory();


        /// <summary>
        /// Invoked with Directory only after Validation returns true.
        /// </summary>
        [Parameter]
        public EventCallback<SolutionDirectory> OnDirectoryAdd { get; set; }


        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex justify-content-between");
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "btn btn-sm btn-primary");
            // Opening resets Directory but not the error messages, so messages from an earlier
            // failed attempt stay shown until Add is pressed again.
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                isVisible = true;
                Directory = new SolutionDirectory();
            }));
            // Keeps the click from bubbling to onclick handlers on enclosing elements.
            builder.AddEventStopPropagationAttribute(6, "onclick", true);
            builder.AddAttribute(7, "title", "Add Directory Management");
            builder.AddMarkupContent(8, "<i class=\"fa fa-plus\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<SfDialog>(9);
            builder.AddAttribute(10, "AllowDragging", true);
            builder.AddAttribute(11, "IsModal", true);
            builder.AddAttribute(12, "ShowCloseIcon", true);
            builder.AddAttribute(13, "Width", "40vw");
            builder.AddAttribute(14, "Visible", isVisible);
            // Keeps isVisible in step when the dialog hides itself, for example through its close
            // icon, so the next render does not reopen it.
            builder.AddAttribute(15, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => isVisible = value));
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogEvents>(17);
                // The close and overlay-click handlers both clear isVisible, so a re-render passes
                // Visible false.
                dialogBuilder.AddAttribute(18, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, () => isVisible = false));
                dialogBuilder.AddAttribute(19, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => isVisible = false));
                dialogBuilder.CloseComponent();

                dialogBuilder.OpenComponent<DialogTemplates>(20);
                dialogBuilder.AddAttribute(21, "Header", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.AddContent(22, "Add new Directory");
                }));
                // RenderDialogContent reads the fields each time it renders, so it always shows
                // the current Directory and error strings.
                dialogBuilder.AddAttribute(23, "Content", (RenderFragment)RenderDialogContent);
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }


        /// <summary>
        /// Builds a name row and a path row, each preceded by an error row when its message is
        /// non-empty, followed by the Add button.
        /// </summary>
        private void RenderDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.OpenElement(1, "table");
            builder.AddAttribute(2, "class", "table table-sm table-valign-center");
            builder.OpenElement(3, "tbody");

            if (!string.IsNullOrEmpty(nameValidationErrors))
            {
                builder.OpenElement(4, "tr");
                builder.OpenElement(5, "td");
                builder.OpenElement(6, "span");
                builder.AddAttribute(7, "class", "text-danger");
                builder.AddContent(8, "* ");
                builder.AddContent(9, nameValidationErrors);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(10, "tr");
            builder.OpenElement(11, "td");
            builder.AddAttribute(12, "colspan", "2");
            builder.AddContent(13, "DirectoryName");
            builder.CloseElement();
            builder.OpenElement(14, "td");
            builder.AddAttribute(15, "colspan", "3");
            builder.OpenComponent<SfTextBox>(16);
            // Value, ValueChanged and ValueExpression together form a two-way binding. The
            // expression identifies Directory.DirectoryName as the bound property.
            builder.AddAttribute(17, "Value", Directory.DirectoryName);
            builder.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Directory.DirectoryName = value));
            builder.AddAttribute(19, "ValueExpression", (Expression<Func<string>>)(() => Directory.DirectoryName));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            if (!string.IsNullOrEmpty(pathValidationErrors))
            {
                builder.OpenElement(20, "tr");
                builder.OpenElement(21, "td");
                builder.OpenElement(22, "span");
                builder.AddAttribute(23, "class", "text-danger");
                builder.AddContent(24, "* ");
                builder.AddContent(25, pathValidationErrors);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(26, "tr");
            builder.OpenElement(27, "td");
            builder.AddAttribute(28, "colspan", "2");
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "d-flex");
            builder.OpenElement(31, "span");
            builder.AddAttribute(32, "class", "d-flex align-items-center");
            builder.AddContent(33, "Path");
            builder.CloseElement();
            builder.OpenElement(34, "span");
            builder.AddAttribute(35, "class", "ms-2");
            builder.OpenElement(36, "button");
            builder.AddAttribute(37, "class", "btn btn-sm btn-primary");
            // Only sets the flag; the selector appears in this cell on the next render.
            builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => showFileSelector = true));
            builder.AddAttribute(39, "title", "Browse file");
            builder.AddMarkupContent(40, "<i class=\"fas fa-search\"></i>");
            builder.CloseElement();

            // The selector exists only while the flag is true; its OnClose clears the flag, which
            // removes it on the next render.
            if (showFileSelector)
            {
                // Passes the current Solution down to the selector as a cascading value named
                // "Solution".
                builder.OpenComponent<CascadingValue<PelvevanSolution>>(41);
                builder.AddAttribute(42, "Name", "Solution");
                builder.AddAttribute(43, "Value", Solution);
                builder.AddAttribute(44, "ChildContent", (RenderFragment)(selectorBuilder =>
                {
                    selectorBuilder.OpenComponent<FileSelectorComponent>(45);
                    selectorBuilder.AddAttribute(46, "ShowPopup", showFileSelector);
                    selectorBuilder.AddAttribute(47, "IsDirectoryManagementMode", true);
                    selectorBuilder.AddAttribute(48, "SelectionMode", FileSelectorComponent.FileSelectionMode.Directory);
                    // Only the first selected entry becomes the path.
                    selectorBuilder.AddAttribute(49, "OnFilesSelect", EventCallback.Factory.Create<List<string>>(this, files => Directory.Path = files.First()));
                    selectorBuilder.AddAttribute(50, "OnClose", EventCallback.Factory.Create(this, () => showFileSelector = false));
                    selectorBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(51, "td");
            builder.AddAttribute(52, "colspan", "3");
            builder.OpenComponent<SfTextBox>(53);
            builder.AddAttribute(54, "Value", Directory.Path);
            builder.AddAttribute(55, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Directory.Path = value));
            builder.AddAttribute(56, "ValueExpression", (Expression<Func<string>>)(() => Directory.Path));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "d-flex justify-content-end");
            builder.OpenElement(59, "button");
            builder.AddAttribute(60, "class", "btn btn-primary");
            builder.AddAttribute(61, "type", "button");
            // AddDirectory is async void, so the lambda returns before any awaited work completes.
            builder.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddDirectory()));
            builder.AddContent(63, "Add");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }


        /// <summary>
        /// Validates first; on success it awaits the parent callback and then hides the dialog. It
        /// re-renders in either case, so either the error rows or the closed dialog appear.
        /// </summary>
        private async void AddDirectory()
        {
            if (Validation())
            {
                await OnDirectoryAdd.InvokeAsync(Directory);
                isVisible = false;
            }

            // The click callback re-renders as soon as the lambda returns, which can be before the
            // await finishes. This call renders the final isVisible and error state.
            StateHasChanged();
        }


        /// <summary>
        /// Clears both messages, then checks every field instead of stopping at the first failure,
        /// so both errors can show at once. Example: name "Logs" and an empty path set only
        /// pathValidationErrors and return false.
        /// </summary>
        private bool Validation()
        {
            nameValidationErrors = null;
            pathValidationErrors = null;

            bool isValid = true;
            if (string.IsNullOrEmpty(Directory.DirectoryName))
            {
                nameValidationErrors = "Directory name field is empty";
                isValid = false;
            }

            if (string.IsNullOrEmpty(Directory.Path))
            {
                pathValidationErrors = "Directory path field is empty";
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Set by the browse button and cleared by the selector's OnClose.
        /// </summary>
        bool showFileSelector = false;
    }
}
