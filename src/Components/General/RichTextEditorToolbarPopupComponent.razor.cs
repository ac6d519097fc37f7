/*
 * Renders a toolbar icon button and a modal SfDialog that lists each entry from
 * RichTextEditorViewModel.GetToolbarList with a checkbox, an image and a summary. Opening copies
 * SelectedTools into toolsOnOpen, and the checkboxes then edit SelectedTools in place. Apply
 * closes the dialog and raises OnSelectedToolsApply with that list, while Cancel, an overlay click
 * and the dialog closing itself all restore the copy. The button's class comes from
 * CheckForRichTextEditor, which hides it unless the rules there pass, and which may seed or clear
 * the Property's tool list as a side effect of rendering.
 */
namespace Pelvevan.Blazor.Editor.Components.General
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Pelvevan.Blazor.Editor.Models;
    using Pelvevan.Blazor.Editor.Services;
    using Pelvevan.Models.EditModel;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.Popups;

    public class RichTextEditorToolbarPopupComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Bound to the dialog's Visible attribute. The button sets it to true, and Apply, Revert
        /// and VisibleChanged set it to false.
        /// </summary>
        private bool showDialog = false;

        /// <summary>
        /// Snapshot taken on each open. It is a separate list, so later in-place edits to
        /// SelectedTools leave it untouched and Revert can restore from it.
        /// </summary>
        private List<string> toolsOnOpen = new List<string>();

        [Parameter] public Property Property { get; set; }

        [Parameter] public bool IsBaseRichText { get; set; } = false;

        /// <summary>
        /// Mutated directly by ToggleValue and Revert, so the parent's own list instance changes
        /// while the dialog is open, before Apply is pressed.
        /// </summary>
        [Parameter] public List<string> SelectedTools { get; set; } = new List<string>();

        [Parameter] public EventCallback<List<string>> OnSelectedToolsApply { get; set; }

        [Parameter] public string CssClass { get; set; } = "icon-container";

        [Inject] private IDataTypeService dataTypeService { get; set; } = null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Evaluated on every render, so any seeding or clearing of
            // Property.Input.RichTextEditorTools in CheckForRichTextEditor happens each time the
            // component renders.
            builder.AddAttribute(1, "class", this.CheckForRichTextEditor());
            builder.AddAttribute(2, "title", "Rich text tools");
            builder.OpenElement(3, "button");
            builder.AddAttribute(4, "type", "button");
            builder.AddAttribute(5, "class", "icon-button");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                // A new list is built here rather than storing a reference; a reference would
                // alias SelectedTools and Revert would restore the edited state.
                this.toolsOnOpen = new List<string>(this.SelectedTools);
                this.showDialog = true;
            }));
            builder.AddMarkupContent(7, "<i class=\"fas fa-align-justify\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(8, "\n\n");

            builder.OpenComponent<SfDialog>(9);
            builder.AddAttribute(10, "Width", "85%");
            builder.AddAttribute(11, "Header", "Toolbar selection");
            builder.AddAttribute(12, "IsModal", true);
            builder.AddAttribute(13, "ShowCloseIcon", true);
            builder.AddAttribute(14, "Visible", this.showDialog);
            // Keeps showDialog in step when the dialog closes itself (close icon, Escape), so the
            // next render does not reopen it; closing that way discards the toggles, as Cancel does.
            builder.AddAttribute(15, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value =>
            {
                // This reverts only when the dialog closes while it is still open by our own
                // state. After Apply or Revert, showDialog is already false, so a following
                // VisibleChanged(false) does not undo an applied selection.
                if (!value && this.showDialog) this.Revert();
                this.showDialog = value;
            }));
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogEvents>(17);
                // A click on the modal overlay is treated like Cancel, discarding the toggles made
                // since opening.
                dialogBuilder.AddAttribute(18, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => this.Revert()));
                dialogBuilder.CloseComponent();

                dialogBuilder.OpenComponent<DialogButtons>(19);
                dialogBuilder.AddAttribute(20, "ChildContent", (RenderFragment)(buttonsBuilder =>
                {
                    buttonsBuilder.OpenComponent<DialogButton>(21);
                    buttonsBuilder.AddAttribute(22, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(this.Apply)));
                    buttonsBuilder.AddAttribute(23, "IsPrimary", true);
                    buttonsBuilder.AddAttribute(24, "Content", "Apply");
                    buttonsBuilder.CloseComponent();

                    buttonsBuilder.OpenComponent<DialogButton>(25);
                    buttonsBuilder.AddAttribute(26, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => this.Revert()));
                    buttonsBuilder.AddAttribute(27, "Content", "Cancel");
                    buttonsBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();

                dialogBuilder.OpenComponent<DialogTemplates>(28);
                dialogBuilder.AddAttribute(29, "Content", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenElement(30, "div");
                    contentBuilder.OpenElement(31, "table");
                    contentBuilder.AddAttribute(32, "class", "table table-bordered");
                    contentBuilder.AddMarkupContent(33, "<thead><tr><th>Name</th><th>Icons</th><th>Summary</th></tr></thead>");
                    contentBuilder.OpenElement(34, "tbody");

                    // Each entry's Key is the tool name stored in SelectedTools, and Value is read
                    // by position: [0] label, [1] image source, [2] summary text. Rows reuse the
                    // same sequence numbers on every pass and carry no key, so they are matched by
                    // position.
                    foreach (var item in RichTextEditorViewModel.GetToolbarList())
                    {
                        contentBuilder.OpenElement(35, "tr");

                        contentBuilder.OpenElement(36, "td");
                        contentBuilder.OpenComponent<SfCheckBox<bool>>(37);
                        contentBuilder.AddAttribute(38, "Label", item.Value[0]);
                        // Read from the current SelectedTools on every render, so after Revert the
                        // boxes show the restored snapshot again.
                        contentBuilder.AddAttribute(39, "Checked", this.SelectedTools.Any(x => x == item.Key));
                        // The checkbox's reported value is ignored; ToggleValue flips membership
                        // in the list. This keeps the list and the box in step only as long as
                        // each change event matches one click.
                        contentBuilder.AddAttribute(40, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<bool>>(this, x => this.ToggleValue(item.Key, x)));
                        contentBuilder.CloseComponent();
                        contentBuilder.CloseElement();

                        contentBuilder.OpenElement(41, "td");
                        contentBuilder.AddAttribute(42, "class", "text-align-center");
                        contentBuilder.OpenElement(43, "img");
                        contentBuilder.AddAttribute(44, "src", item.Value[1]);
                        contentBuilder.CloseElement();
                        contentBuilder.CloseElement();

                        contentBuilder.OpenElement(45, "td");
                        contentBuilder.AddContent(46, item.Value[2]);
                        contentBuilder.CloseElement();

                        contentBuilder.CloseElement();
                    }

                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                }));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// SelectedTools is edited in place while the dialog is open; Cancel restores the list as
        /// it was on opening, and Apply only passes the same list instance on.
        /// </summary>
        private async Task Apply()
        {
            // The flag is cleared before awaiting, so the render that follows this handler shows
            // the dialog closed even while the parent's callback is still running.
            this.showDialog = false;
            await this.OnSelectedToolsApply.InvokeAsync(this.SelectedTools);
        }

        private void Revert()
        {
            // The list is cleared and refilled in place instead of being replaced, so the parent,
            // which holds the same instance, sees the restored contents.
            this.SelectedTools.Clear();
            this.SelectedTools.AddRange(this.toolsOnOpen);
            this.showDialog = false;
        }

        private void ToggleValue(string toolName, object x)
        {
            // With a list of ["A"], toggling "B" gives ["A","B"], and toggling "A" then gives
            // ["B"]; newly added tools always go to the end.
            if (this.SelectedTools.Any(a => a == toolName))
            {
                this.SelectedTools.Remove(toolName);
            }
            else
            {
                this.SelectedTools.Add(toolName);
            }
        }

        private string CheckForRichTextEditor()
        {
            // The base rich text case always shows the button and skips every Property check.
            if (this.IsBaseRichText)
            {
                return this.CssClass;
            }

            if (this.Property is not null)
            {
                if (this.Property.Input.ControlType == "PelvevanHtmlBox")
                {
                    if (this.Property.DbColumnInfo.DATA_TYPE == "nvarchar" ||
                        this.Property.DbColumnInfo.DATA_TYPE == "ntext")
                    {
                        // A null or empty tool list is replaced with a new collection filled from
                        // GetDefaultToolbar, so a shown button starts from the defaults rather
                        // than from nothing.
                        if (this.Property.Input.RichTextEditorTools == null ||
                            this.Property.Input.RichTextEditorTools.Count == 0)
                        {
                            this.Property.Input.RichTextEditorTools = new ObservableCollection<string>();
                            foreach (var item in RichTextEditorViewModel.GetDefaultToolbar())
                            {
                                this.Property.Input.RichTextEditorTools.Add(item);
                            }
                        }

                        return this.CssClass;
                    }
                }

                // This is reached when Property is not a PelvevanHtmlBox over nvarchar or ntext;
                // that case still hides the button, but it first clears a list that exactly
                // matches the defaults.
                this.CheckForDefaultTools();
            }

            // This is also the result when Property is null and IsBaseRichText is false.
            return "d-none";
        }

        private void CheckForDefaultTools()
        {
            // SequenceEqual compares order as well as contents: defaults [A,B] match only [A,B],
            // not [B,A], so a reordered list is kept.
            if (this.Property.Input.RichTextEditorTools != null &&
                this.Property.Input.RichTextEditorTools.ToList()
                    .SequenceEqual(RichTextEditorViewModel.GetDefaultToolbar()))
            {
                // The list is replaced with a new empty collection rather than set to null, so
                // later reads find an empty list.
                this.Property.Input.RichTextEditorTools = new ObservableCollection<string>();
            }
        }
    }
}
