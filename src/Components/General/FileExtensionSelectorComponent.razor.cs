/*
 * Lets the user pick file extensions in a dialog from a filterable catalogue, holding the picks as
 * a working list parsed from the comma-separated SelectedExtension parameter. Toggles change only
 * that list. Apply joins it back into SelectedExtension and raises OnExtensionselectApply, while
 * Discard rebuilds it from the last applied value.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel;
using Syncfusion.Blazor.Popups;
using Microsoft.AspNetCore.Components.Web;

namespace Pelvevan.Blazor.Editor.Components.General
{
    public partial class FileExtensionSelectorComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public Property Property { get; set; }
        [Parameter]
        public string SelectedExtension { get; set; }

        [Inject]
        private IDataTypeService dataTypeService { get; set; } = null;
        [Parameter]
        public EventCallback<String> OnExtensionselectApply { get; set; }

        private string filter = "";
        private List<FileExtensionViewModel> ExtensionList = FileExtensionViewModel.Extensions;
        /// <summary>
        /// Working selection edited by ToggleChecked; it reaches SelectedExtension only through
        /// Apply.
        /// </summary>
        private List<string> selectedExtensionList = new();
        private bool showDialog = false;
        [Parameter]
        public bool IsBaseExtensions { get; set; } = false;


        /// <summary>
        /// Each parameter update clears the search text and re-parses the selection.
        /// </summary>
        protected override void OnParametersSet()
        {
            filter = "";
            ReadSelectedExtension();
        }

        private void ReadSelectedExtension()
        {
            // When SelectedExtension is null or empty the list is left as it was, not cleared.
            if (SelectedExtension != null && SelectedExtension.Length > 0)
            {
                // For example " .pdf, .png,," trims and drops spaces to ".pdf,.png,,", splits into
                // four entries, and the next line removes the two empty ones; duplicates stay.
                selectedExtensionList = SelectedExtension.Trim().Replace(" ", "").Split(",").ToList();

                selectedExtensionList.RemoveAll(x => x.Length == 0);
            }
        }
        protected override Task OnParametersSetAsync()
        {
            return base.OnParametersSetAsync();
        }
        /// <summary>
        /// Shows the trigger icon in base-extension mode or for a PelvevanFileUploader property,
        /// otherwise hides it.
        /// </summary>
        private string CheckForFileExtension()
        {
            if(IsBaseExtensions)
            {
                return "icon-container";
            }
            if(Property!= null)
            {
                if (Property.Input.ControlType == "PelvevanFileUploader")
                {
                    return "icon-container";
                }
            }
            
            return "d-none";
        }
        private void ToggleChecked(string ext)
        {
            if (selectedExtensionList.Any(x => x == ext))
            {
                // Remove drops only the first matching entry if the list holds duplicates.
                selectedExtensionList.Remove(ext);
            }
            else
            {
                selectedExtensionList.Add(ext);
            }
        }
        private void Apply()
        {
            showDialog = false;
            SelectedExtension = "";
            // Joined without spaces, e.g. [".pdf", ".png"] gives ".pdf,.png"; an empty list gives
            // "".
            SelectedExtension = string.Join(",", selectedExtensionList);
            OnExtensionselectApply.InvokeAsync(SelectedExtension);
        }

        /// <summary>
        /// Closing without Apply drops the toggles and restores the last applied selection.
        /// </summary>
        private void Discard()
        {
            showDialog = false;
            // Cleared first because ReadSelectedExtension keeps the old list when
            // SelectedExtension is empty.
            selectedExtensionList = new();
            ReadSelectedExtension();
        }

        private List<FileExtensionViewModel> GetFilteredList()
        {
            // Case-insensitive substring match on extension, description or group; an empty filter
            // matches every entry.
            var filtered = ExtensionList.Where(x => x.Extension.ToLower().Contains(filter.ToLower()) || x.Description.ToLower().Contains(filter.ToLower()) || x.Group.ToLower().Contains(filter.ToLower()));
            return filtered.ToList();
        }
       

    }
}
