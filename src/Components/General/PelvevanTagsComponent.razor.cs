/*
 * Lets the user build a list of tags with a filterable combo box and shows the chosen tags as
 * deletable chips. Picking or typing a value raises the combo box change event, which runs
 * AddSelectedTag. That method trims the value, appends it to SelectedTags if it is new, notifies
 * OnTagAdded and clears the input. Deleting a chip notifies OnTagDeleted and then removes the tag.
 * The combo box offers GetAllTags, so tags already chosen drop out of the suggestions, and
 * ChipSize is emitted as a CSS class matched by the inline style block.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using System.Linq;

namespace Pelvevan.Blazor.Editor.Components.General
{
    public class PelvevanTagsComponent:PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Member names are used verbatim as chip CSS classes; the style block has rules for small
        /// and large only, so normal keeps the library's default look.
        /// </summary>
        public enum PelvevanTagSize
        {
            small=0
            ,normal=1
            ,large=2
        }
        [Parameter]
        public string ChipCssStyle { get; set; } = "";
        /// <summary>
        /// Applied to the chip list as a whole, whereas ChipCssStyle is appended to each chip.
        /// </summary>
        [Parameter]
        public string ChipsCssStyle { get; set; } = "";

        [Parameter]
        public string ComboBoxCssStyle { get; set; } = "";

        [Parameter]
        public PelvevanTagSize ChipSize { get; set; }

        /// <summary>
        /// Filled by the reference capture once the combo box has rendered; AddSelectedTag needs it
        /// to clear the input.
        /// </summary>
        SfComboBox<string, string> combobox;

        string ComboboxValue { get; set; }
        /// <summary>
        /// Mutated in place by add and delete; AddSelectedTag refuses exact duplicates.
        /// </summary>
        public List<string> SelectedTags { get; set; }= new List<string>();



        [Parameter]
        public List<string> SuggestionTags { get; set; }
        [Parameter]
        public EventCallback<List<string>> OnTagSelection { get; set; }
        [Parameter]
        public EventCallback<string> OnTagAdded { get; set; }
        [Parameter]
        public EventCallback<string> OnTagDeleted { get; set; }


        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>PelvevanTagsComponent</h3>\n\n\n\n");

            builder.OpenComponent<SfComboBox<string, string>>(1);
            builder.AddAttribute(2, "CssClass", ComboBoxCssStyle);
            builder.AddAttribute(3, "Autofill", true);
            builder.AddAttribute(4, "AllowFiltering", true);
            builder.AddAttribute(5, "FilterType", FilterType.Contains);
            builder.AddAttribute(6, "AllowCustom", true);
            // Recomputed on every render, so the offered suggestions follow the current
            // SelectedTags.
            builder.AddAttribute(7, "DataSource", GetAllTags());
            builder.AddAttribute(8, "Value", ComboboxValue);
            // The two-way binding keeps ComboboxValue current; ValueExpression is the accessor the
            // binding requires alongside Value and ValueChanged.
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => ComboboxValue = value));
            builder.AddAttribute(10, "ValueExpression", (Expression<Func<string>>)(() => ComboboxValue));
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(comboContent =>
            {
                comboContent.OpenComponent<ComboBoxEvents<string, string>>(12);
                // The handler ignores the event arguments and passes null, so AddSelectedTag reads
                // the bound ComboboxValue instead.
                comboContent.AddAttribute(13, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, string>>(this, () => AddSelectedTag(null)));
                comboContent.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(14, value => combobox = (SfComboBox<string, string>)value);
            builder.CloseComponent();

            builder.AddMarkupContent(15, "\n\n\n");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "d-flex flex-wrap");
            builder.OpenComponent<SfChip>(18);
            builder.AddAttribute(19, "id", "pelvevan-tags");
            builder.AddAttribute(20, "CssClass", ChipsCssStyle);
            builder.AddAttribute(21, "EnableDelete", true);
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(chipContent =>
            {
                chipContent.OpenComponent<ChipEvents>(23);
                chipContent.AddAttribute(24, "OnDelete", EventCallback.Factory.Create<ChipEventArgs>(this, OnDeleteTag));
                chipContent.CloseComponent();
                chipContent.AddMarkupContent(25, "\n        ");
                chipContent.OpenComponent<ChipItems>(26);
                chipContent.AddAttribute(27, "ChildContent", (RenderFragment)(itemsContent =>
                {
                    if (SelectedTags != null)
                    {
                        foreach (var tag in SelectedTags)
                        {
                            itemsContent.OpenComponent<ChipItem>(28);
                            itemsContent.AddAttribute(29, "Text", tag);
                            // Produces e.g. "large my-chip" for ChipSize large and ChipCssStyle
                            // "my-chip"; an unset ChipSize is small because small is value 0.
                            itemsContent.AddAttribute(30, "CssClass", GetChipCssStyles());
                            itemsContent.AddAttribute(31, "style", "");
                            itemsContent.CloseComponent();
                        }//nbe-loop
                    }//end-if
                }));
                chipContent.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(32, "\n\n");
            builder.AddMarkupContent(33, "<style>\n    .e-chip-list .small{\n        padding:3px;\n        height:17px;\n    }\n\n    .e-chip-list .small .e-chip-text{\n        font-size: 10px;\n        line-height: normal;\n    }\n\n    .e-chip-list .large{\n        padding: 10px;\n        height: 40px;\n    }\n\n    .e-chip-list .large .e-chip-text {\n        font-size: 20px;\n        line-height: inherit;\n        overflow: inherit;\n        height: 24px;\n        }\n\n    .e-chip-list .large.e-chip-delete.e-dlt-btn{\n        margin-left:10px;\n    }\n    .large .e-chip-delete.e-dlt-btn::before{\n        font-family: \"e-icons\";\n        font-size: 15px;\n        font-weight: bold;\n    }\n\n</style>");
        }//end-func


        private string GetChipCssStyles()
        {
            string styleCssString = ChipSize.ToString() + " " + ChipCssStyle;
            return styleCssString;
        }


        /// <summary>
        /// Returns the suggestions not yet selected, followed by the selected tags that are not
        /// suggestions, so custom tags stay selectable. For suggestions [a, b, c] and selected [b,
        /// x] the result is [a, c, x]. Both lists must be non-null, and matching is exact and
        /// case-sensitive.
        /// </summary>
        private List<string> GetAllTags()
        {
            List<string> validSuggestions=new List<string>();
            foreach (var suggestion in SuggestionTags.Where(x => !SelectedTags.Any(s => s == x)))
            {
                validSuggestions.Add(suggestion);
            }//nbe-loop

            foreach (var suggestion in SelectedTags.Where(x => !SuggestionTags.Any(s => s == x)))
            {
                validSuggestions.Add(suggestion);
            }//nbe-loop

            var result = validSuggestions.ToList();
            return result;
        }//end-func



        /// <summary>
        /// A non-null custom value takes precedence over the combo box text. Whitespace-only input
        /// is ignored, and an exact duplicate is neither added nor announced, but the input is
        /// cleared in every case.
        /// </summary>
        private async Task AddSelectedTag(string custom=null)
        {
            //New Added
            var selectedTag = custom == null ? (ComboboxValue ?? "").Trim() : custom.Trim();
            if (selectedTag.Length > 0 && !SelectedTags.Contains(selectedTag))
            {
                SelectedTags.Add(selectedTag);
                await OnTagAdded.InvokeAsync(selectedTag);
            }

            //Clear input + update UI
            await combobox.ClearAsync();
            await InvokeAsync(StateHasChanged);
        }//end-func


        /// <summary>
        /// OnTagDeleted is awaited before removal, so a handler that reads SelectedTags still sees
        /// the tag; Remove drops only the first match.
        /// </summary>
        private async Task OnDeleteTag(ChipEventArgs args)
        {
            await OnTagDeleted.InvokeAsync(args.Value);
            SelectedTags.Remove(args.Value);

            await InvokeAsync(StateHasChanged);
        }//end
    }//end-class
}//end ns
