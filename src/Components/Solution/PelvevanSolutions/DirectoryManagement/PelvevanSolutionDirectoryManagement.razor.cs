/*
 * Renders the directories of OriginalSolution.SolutionDirectoryManagement as editable cards, with
 * an AddNewDirectoryComponent in the header that appends new entries. OnParametersSet runs before
 * rendering and creates the management object and its ObservableCollection when either is missing.
 * Text boxes write names and paths straight into each SolutionDirectory, and the trash button
 * removes the entry from the collection. Each browse button opens a FileSelectorComponent for its
 * own row, one row at a time. Everything is rendered inside a cascading value named "Solution".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Syncfusion.Blazor.Inputs;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components.General.FileManagement;
using Pelvevan.Models.EditModel.Solution;
using System.Collections.ObjectModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DirectoryManagement
{
    public class PelvevanSolutionDirectoryManagement : PelvevanSolutionComponentBase
    {

        /// <summary>
        /// Set while the file selector is open; it renders only for the row held in
        /// fileSelectorDirectory, which receives the chosen path.
        /// </summary>
        bool showFileSelector = false;

        /// <summary>
        /// Compared by reference, so two entries with identical content still open the selector
        /// separately.
        /// </summary>
        private SolutionDirectory fileSelectorDirectory;

        /// <summary>
        /// Edited in place: adds, removals and field edits all change this model's directory list
        /// directly. It must be non-null, because both OnParametersSet and BuildRenderTree
        /// dereference it.
        /// </summary>
        [Parameter]
        public SASolutionEditModel OriginalSolution { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders nothing when either part is null. OnParametersSet normally fills both before
            // the first render.
            if (OriginalSolution.SolutionDirectoryManagement == null || OriginalSolution.SolutionDirectoryManagement.Directories == null)
            {
                return;
            }

            builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
            builder.AddAttribute(1, "Name", "Solution");
            builder.AddAttribute(2, "Value", Solution);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderDirectories);
            builder.CloseComponent();
        }

        private void RenderDirectories(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col border rounded-lg p-2 solution-card-col");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "border rounded-lg p-2 solution-card-inner");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex justify-content-between align-items-center");
            builder.AddMarkupContent(6, "<strong>Directory Management</strong>\n");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "mr-2");
            builder.OpenComponent<AddNewDirectoryComponent>(9);
            // The child hands over its validated instance, and AddDirectory appends it to the
            // collection.
            builder.AddAttribute(10, "OnDirectoryAdd", EventCallback.Factory.Create<SolutionDirectory>(this, AddDirectory));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Each row reuses the same sequence numbers and has no key, so rows are matched by
            // position when the list changes. Removals happen later, in click handlers, not while
            // this loop enumerates.
            foreach (SolutionDirectory directory in OriginalSolution.SolutionDirectoryManagement.Directories)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "item-group border rounded-lg p-2 solution-card-inner");
                builder.AddMarkupContent(13, "<div class=\"row p-0 mt-1 d-flex\"></div>\n");

                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "row p-0 mt-1");
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "col-4 align-self-center");
                builder.AddContent(18, "DirectoryName");
                builder.CloseElement();
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "col-7");
                builder.OpenComponent<SfTextBox>(21);
                builder.AddAttribute(22, "Value", directory.DirectoryName);
                // Each handler captures its own iteration's directory, so an edit changes only
                // that row's entry.
                builder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => directory.DirectoryName = value));
                builder.AddAttribute(24, "ValueExpression", (Expression<Func<string>>)(() => directory.DirectoryName));
                builder.CloseComponent();
                builder.CloseElement();
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "col-1");
                builder.OpenElement(27, "button");
                builder.AddAttribute(28, "class", "btn btn-sm  p-0");
                builder.AddAttribute(29, "title", "Delete directory");
                // Removes the first collection entry equal to this directory. The click callback
                // then re-renders this component, so the card disappears.
                builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OriginalSolution.SolutionDirectoryManagement.Directories.Remove(directory)));
                builder.AddMarkupContent(31, "<i class=\"fas fa-trash text-danger\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "row p-0 mt-1 d-flex");
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "col-4 align-self-center d-flex");
                builder.AddContent(36, "Path");
                builder.OpenElement(37, "span");
                builder.AddAttribute(38, "class", "ms-2");
                builder.OpenElement(39, "button");
                builder.AddAttribute(40, "class", "btn btn-sm btn-primary");
                // Records the row before opening the selector; clicking another row's browse
                // button moves the selector to that row.
                builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { fileSelectorDirectory = directory; showFileSelector = true; }));
                builder.AddAttribute(42, "title", "Browse file");
                builder.AddMarkupContent(43, "<i class=\"fas fa-search\"></i>");
                builder.CloseElement();

                // Only the recorded row renders the selector, so at most one is open at a time.
                if (showFileSelector && ReferenceEquals(fileSelectorDirectory, directory))
                {
                    builder.OpenComponent<FileSelectorComponent>(44);
                    builder.AddAttribute(45, "ShowPopup", showFileSelector);
                    builder.AddAttribute(46, "IsDirectoryManagementMode", true);
                    builder.AddAttribute(47, "SelectionMode", FileSelectorComponent.FileSelectionMode.Directory);
                    // The first selected entry becomes this row's Path.
                    builder.AddAttribute(48, "OnFilesSelect", EventCallback.Factory.Create<List<string>>(this, files => directory.Path = files.First()));
                    // Clears only the flag; fileSelectorDirectory keeps the last row until another
                    // browse click.
                    builder.AddAttribute(49, "OnClose", EventCallback.Factory.Create(this, () => showFileSelector = false));
                    builder.CloseComponent();
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "col-7");
                builder.OpenComponent<SfTextBox>(52);
                builder.AddAttribute(53, "Value", directory.Path);
                builder.AddAttribute(54, "ValueChanged", EventCallback.Factory.Create<string>(this, value => directory.Path = value));
                builder.AddAttribute(55, "ValueExpression", (Expression<Func<string>>)(() => directory.Path));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(56, "<div class=\"col-1\"></div>");
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs whenever parameters arrive. The ??= assignments replace only missing parts, so an
        /// existing list and its entries are kept. Example: a solution whose
        /// SolutionDirectoryManagement is null gets a new one holding an empty collection, so the
        /// header and add button still render.
        /// </summary>
        protected override void OnParametersSet()
        {
            OriginalSolution.SolutionDirectoryManagement ??= new SolutionDirectoryManagement();

            OriginalSolution.SolutionDirectoryManagement.Directories ??= new ObservableCollection<SolutionDirectory>();
        }


        /// <summary>
        /// Stores the very instance built by AddNewDirectoryComponent; the dialog creates a fresh
        /// one on its next opening, so the stored entry is edited only through its card.
        /// </summary>
        private void AddDirectory(SolutionDirectory Directory)
        {

            OriginalSolution.SolutionDirectoryManagement.Directories.Add(Directory);

            StateHasChanged();
        }
    }
}
