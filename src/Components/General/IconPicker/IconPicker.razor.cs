/*
 * Renders an eye-dropper button that opens a modal dialog where the user picks a Font Awesome
 * icon, then a colour and size variant, and raises IconPicked with the combined CSS class string.
 * On the first parameter set, OnParametersSetAsync loads icon metadata from a JSON file into
 * IconList and derives the family list for the dropdown. Until loading finishes, the dialog shows
 * a spinner. After that, BuildDialogContent filters IconList on each render through
 * SearchIconList, using the shared filter and categoryFilter fields. Selecting a card switches the
 * dialog to a variant grid, and clicking a variant hides the dialog, resets the selection and
 * reports the chosen classes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.ExtendedServices;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Popups;
using System.Linq;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.General.IconPicker;

public class IconPicker : PelvevanSolutionComponentBase
{
    /// <summary>
    /// Captured by the reference capture in BuildRenderTree so that IconConfirmed can close the
    /// dialog from code.
    /// </summary>
    private SfDialog dialog;
    /// <summary>
    /// Stays null until ParseJsonObject fills it, and OnParametersSetAsync uses that null to decide
    /// whether to load.
    /// </summary>
    private List<FaViewModel>? IconList;
    private FaViewModel? selectedIcon;
    /// <summary>
    /// Distinct FamilyStyle values such as "Solid" and "Brands", used as the dropdown's data
    /// source; it is empty until loading finishes.
    /// </summary>
    private List<string> familyType;
    private List<string> bootStrapColorList;
    private bool isVisible = false;
    /// <summary>
    /// Switches the dialog between the searchable grid (false) and the colour and size variant view
    /// for selectedIcon (true).
    /// </summary>
    private bool iconSelected = false;

    [Inject] IWebHostEnvironment host{get;set;}=null;
    [Inject] IPelvevanJsHandler jsHandler { get; set; } = null;
    [Parameter]public EventCallback<string> IconPicked { get; set; }
    [Parameter]public bool OverFlow { get; set; } = true;

    /// <summary>
    /// Passed unchanged to the dropdown as its ValueExpression.
    /// </summary>
    public System.Linq.Expressions.Expression<System.Func<string>> exp { get; set; }=null;
    private string filter = "";
    private string categoryFilter = "";
    private string iconSize = "";
    private bool isLoading = true;
    /// <summary>
    /// Set for about two seconds by CopyToClipBoard so that the "Copied" tooltip shows.
    /// </summary>
    private bool showDialogCopyMessage=false;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Stop-propagation on click and keydown keeps interaction with the picker from reaching
        // handlers on enclosing elements.
        builder.OpenElement(0, "div");
        builder.AddEventStopPropagationAttribute(1, "onclick", true);
        builder.AddEventStopPropagationAttribute(2, "onkeydown", true);
        builder.AddAttribute(3, "class", "position-relative");
        builder.OpenElement(4, "button");
        builder.AddAttribute(5, "type", "button");
        builder.AddAttribute(6, "style", "padding:0 !important;");
        // With OverFlow true, the button is absolutely positioned inside the relative wrapper;
        // otherwise it flows inline.
        builder.AddAttribute(7, "class", "btn " + (OverFlow ? "position-absolute icon-picker-button" : ""));
        builder.AddAttribute(8, "onclick", EventCallback.Factory.Create(this, () => isVisible = true));
        builder.AddMarkupContent(9, "<i class=\"fas fa-eye-dropper\"></i>");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<SfDialog>(10);
        builder.AddComponentParameter(11, "Width", "50%");
        builder.AddComponentParameter(12, "ShowCloseIcon", true);
        builder.AddComponentParameter(13, "IsModal", true);
        // Visible and VisibleChanged form a two-way binding, so closing with the dialog's own
        // close icon resets isVisible and a later button click reopens it.
        builder.AddComponentParameter(14, "Visible", isVisible);
        builder.AddComponentParameter(15, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => isVisible = value));
        builder.AddAttribute(16, "ChildContent", (RenderFragment)BuildDialogBody);
        builder.AddComponentReferenceCapture(17, value => dialog = (SfDialog)value);
        builder.CloseComponent();
    }

    private void BuildDialogBody(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DialogEvents>(0);
        // Resetting the selection on close means that reopening the dialog starts at the grid
        // rather than the variant view.
        builder.AddComponentParameter(1, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, DeselectIcon));
        builder.CloseComponent();

        builder.OpenComponent<DialogTemplates>(2);
        builder.AddAttribute(3, "Header", (RenderFragment)(header => header.AddContent(0, "Pick an icon")));
        builder.AddAttribute(4, "Content", (RenderFragment)BuildDialogContent);
        builder.CloseComponent();
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex p-1 position-relative justify-content-between");
        builder.AddAttribute(2, "title", "Search Icons by name or class name");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex");
        builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(5);
        // Updates filter on every keystroke, so the grid below re-filters on each render without a
        // submit step.
        builder.AddComponentParameter(6, "oninput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, x => filter = x.Value.ToString()));
        builder.AddComponentParameter(7, "Value", filter);
        builder.AddComponentParameter(8, "Placeholder", "Search by name");
        builder.AddComponentParameter(9, "Enabled", !iconSelected);
        builder.CloseComponent();
        builder.OpenElement(10, "button");
        builder.AddAttribute(11, "disabled", iconSelected);
        builder.AddAttribute(12, "onclick", EventCallback.Factory.Create(this, () => filter = ""));
        // The Clear button keeps its layout space but is hidden while the search text is empty.
        builder.AddAttribute(13, "class", "btn btn-outline-secondary " + (filter.Length > 0 ? "visible" : "invisible"));
        builder.AddAttribute(14, "title", "Clear search field");
        builder.AddAttribute(15, "style", iconSelected ? "cursor: not-allowed;" : "");
        builder.AddContent(16, "Clear");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "w-25");
        builder.OpenComponent<SfDropDownList<string, string>>(19);
        builder.AddComponentParameter(20, "ValueExpression", exp);
        builder.AddComponentParameter(21, "Value", categoryFilter);
        builder.AddComponentParameter(22, "DataSource", (IEnumerable<string>)familyType);
        builder.AddComponentParameter(23, "AllowFiltering", false);
        builder.AddComponentParameter(24, "Placeholder", "Filter family type");
        builder.AddComponentParameter(25, "ShowClearButton", true);
        builder.AddComponentParameter(26, "Enabled", !iconSelected);
        builder.AddAttribute(27, "ChildContent", (RenderFragment)(events =>
        {
            events.OpenComponent<DropDownListEvents<string, string>>(0);
            // The dropdown's change event only stores the chosen family, and the actual narrowing
            // happens in SearchIconList during rendering; clearing the dropdown yields a null or
            // empty value, which shows all families.
            events.AddComponentParameter(1, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, string>>(this, FilterIconList));
            events.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // isLoading is cleared only after ParseJsonObject finds and reads the file, so the spinner
        // remains if the file is absent.
        if (isLoading)
        {
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "no-result");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "position-relative text-nowrap");
            builder.OpenComponent<Syncfusion.Blazor.Spinner.SfSpinner>(32);
            builder.AddComponentParameter(33, "Label", "Loading available icons...");
            builder.AddComponentParameter(34, "Visible", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(35, "div");
            // The grid is hidden with a CSS class while an icon is selected, not removed, and the
            // variant view below uses the opposite class.
            builder.AddAttribute(36, "class", iconSelected ? "d-none" : "");
            if (IconList.Count > 0)
            {
                var result = SearchIconList(categoryFilter);
                if (result != null && result.Count > 0)
                {
                    builder.OpenElement(37, "div");
                    builder.AddAttribute(38, "class", "mt-2 grid-container");
                    foreach (var icon in result)
                    {
                        builder.OpenComponent<IconCardComponent>(39);
                        builder.AddComponentParameter(40, "IconViewModel", icon);
                        // The callback ignores its argument and selects the icon captured from
                        // this loop iteration.
                        builder.AddComponentParameter(41, "IconSelected", EventCallback.Factory.Create<FaViewModel>(this, model => SelectIcon(icon)));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                }
                else
                {
                    // Shown when the icon list is loaded but the current search text and family
                    // filter match nothing.
                    builder.AddMarkupContent(42, "<div class=\"no-result\"><h5 class=\"align-self-center\">No icons found!</h5><div class=\"align-self-center\">There are no icons that match your current filters.</div></div>");
                }
            }
            builder.CloseElement();

            builder.OpenElement(43, "div");
            // After DeselectIcon, selectedIcon is an empty model rather than null, so this block
            // still renders but stays hidden by d-none.
            builder.AddAttribute(44, "class", (iconSelected ? "" : "d-none") + " picked-icon-container");
            if (selectedIcon != null)
            {
                builder.OpenElement(45, "div");
                builder.AddAttribute(46, "class", "ml-2");
                builder.OpenComponent<NotificationTooltipComponent>(47);
                builder.AddComponentParameter(48, "Text", "Copied");
                builder.AddComponentParameter(49, "Show", showDialogCopyMessage);
                builder.AddAttribute(50, "ChildContent", (RenderFragment)(tooltip =>
                {
                    tooltip.OpenElement(0, "div");
                    tooltip.AddAttribute(1, "class", "");
                    // Copies only the base classes, for example "fas fa-arrow-up", without any
                    // colour or size.
                    tooltip.AddAttribute(2, "onclick", EventCallback.Factory.Create(this, () => CopyToClipBoard(selectedIcon.Icon)));
                    tooltip.AddAttribute(3, "title", "Copy plain icon class to clipboard");
                    tooltip.OpenElement(4, "strong");
                    tooltip.AddContent(5, selectedIcon.IconName);
                    tooltip.CloseElement();
                    tooltip.CloseElement();
                }));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(51, "div");
                builder.AddAttribute(52, "class", "d-flex justify-content-between");
                // Builds nine columns, one per colour entry including the empty default, each with
                // four sizes, giving 36 clickable previews.
                foreach (var color in bootStrapColorList)
                {
                    builder.OpenElement(53, "div");
                    builder.AddAttribute(54, "class", "col d-flex flex-column m-0 p-0");
                    foreach (var size in new[] { "", "fa-xs", "fa-sm", "fa-lg" })
                    {
                        builder.OpenElement(55, "div");
                        builder.AddAttribute(56, "class", "align-self-center");
                        // The reported string is the base classes, then size, then colour, joined
                        // by spaces; for example "fas fa-star fa-lg text-danger", or "fas fa-star
                        // " with trailing spaces when both size and colour are the empty defaults.
                        builder.AddAttribute(57, "onclick", EventCallback.Factory.Create(this, () => IconConfirmed($"{selectedIcon.Icon} {size} {color}")));
                        builder.AddAttribute(58, "style", "cursor:pointer");
                        builder.OpenElement(59, "i");
                        builder.AddAttribute(60, "class", selectedIcon.Icon + " " + color + " " + size);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.OpenElement(61, "div");
                builder.AddAttribute(62, "class", "d-flex justify-content-end");
                builder.OpenElement(63, "button");
                builder.AddAttribute(64, "class", "btn btn-outline-dark");
                builder.AddAttribute(65, "onclick", EventCallback.Factory.Create(this, DeselectIcon));
                builder.AddContent(66, "Back");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }

    protected override async Task OnParametersSetAsync()
    {
        // Gives the dropdown an empty data source before the icons load.
        if (this.familyType == null)
            this.familyType = new();

        // Rebuilt on every parameter set; the first entry is empty so that one column uses the
        // default text colour.
        bootStrapColorList = new List<string> { "", "text-primary", "text-secondary", "text-success", "text-danger", "text-warning", "text-info", "text-dark", "text-muted" };
        await this.InvokeAsync(StateHasChanged);

        // The JSON file is read only once per component instance, because later parameter sets
        // find IconList already filled.
        if (IconList == null)
            await ParseJsonObject();
    }
    private void SelectIcon(FaViewModel icon)
    {
        selectedIcon = icon;
        iconSelected = true;
    }

    private void DeselectIcon()
    {
        // Replaces the selection with an empty model instead of null, and clearing iconSelected
        // brings the grid back.
        selectedIcon = new();
        iconSelected = false;
    }

    private async Task IconConfirmed(string value)
    {
        // Hides the dialog before the selection is reset and the parent is notified, so the
        // parent's handler runs with the dialog already closed.
        await dialog.HideAsync();

        await Task.Run(() =>
        {
            DeselectIcon();
        });
        await IconPicked.InvokeAsync(value);
    }

    private void FilterIconList(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, string> args)
    {
        categoryFilter = args.Value;
    }

    /// <summary>
    /// Matching is case-insensitive. An icon matches if filter appears in any search term, the
    /// label or the class string. When value is set, only icons whose FamilyStyle contains it are
    /// searched. An empty filter matches every icon, because Contains("") is true; for example,
    /// with no search text and family "Brands", all brand icons are returned.
    /// </summary>
    private List<FaViewModel>? SearchIconList(string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            var familyFilter = IconList.Where(x => x.FamilyStyle.ToLower().Contains(value.ToLower())).ToList();
            var result = familyFilter.Where(x => x.SearchTerms.Any(se => se.ToLower().Contains(filter.ToLower())) || x.IconName.ToLower().Contains(filter.ToLower()) || x.Icon.ToLower().Contains(filter.ToLower())).ToList();
            return result;
        }
        else return IconList.Where(x => x.SearchTerms.Any(se => se.ToLower().Contains(filter.ToLower())) || x.IconName.ToLower().Contains(filter.ToLower()) || x.Icon.ToLower().Contains(filter.ToLower())).ToList();
    }


    #region V5
    private async Task ParseJsonObject()
    {
        // Resolved from the application base directory rather than the web root, and read
        // synchronously; if the file is missing, nothing loads.
        var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wwwroot", "fontawesome", "css", "icons.json");
        if (File.Exists(filePath))
        {
            var jsonString = File.ReadAllText(filePath);
            // The JSON is expected to be an object keyed by icon name, with each value carrying a
            // label, its free styles and its search terms.
            Dictionary<string, FaMetaDataV5>? dictionaryFaViewModelV5 = JsonConvert.DeserializeObject<Dictionary<string, FaMetaDataV5>>(jsonString);

            if (dictionaryFaViewModelV5 != null)
            {
                UpdateFaViewModelV5(dictionaryFaViewModelV5);
                // Derived after the list is built, so the dropdown offers only the families that
                // actually occur among the free icons.
                familyType = IconList.Select(x => x.FamilyStyle).Distinct().ToList();
            }
            isLoading = false;
            // Re-renders so the spinner gives way to the grid once the icons are available.
            await this.InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Updates a dictionary of FaMetaDataV5 objects to a list of FaViewModel objects.
    /// </summary>
    /// <param name="v5Dictionary">The dictionary of FaMetaDataV5 objects to update.</param>
    private void UpdateFaViewModelV5(Dictionary<string, FaMetaDataV5> v5Dictionary)
    {
        // Adds one view-model per free style of each icon, so an icon free in both "solid" and
        // "regular" appears twice, with prefixes "fas" and "far" and families "Solid" and
        // "Regular". Entries with no free styles are skipped. Because IconList is created only
        // when missing and then appended to, calling this twice would duplicate entries.
        if (v5Dictionary.Count > 0)
        {
            if (IconList == null)
                IconList = new List<FaViewModel>();
            foreach (var item in v5Dictionary)
            {
                if (item.Value.Free.Count == 1)
                {
                    var icon = item.Value.Free.FirstOrDefault();
                    if (icon != null)
                    {
                        var iconPrefix = CheckFamilyStyle(icon);

                        IconList.Add(new()
                        {
                            IconName = item.Value.Label,
                            Icon = $"{iconPrefix} fa-{item.Key.Replace(" ", "0").ToLower()}",
                            FamilyStyle = $"{icon.Substring(0, 1).ToUpper()}{icon[1..]}",
                            SearchTerms = item.Value.Search.Terms.ToList()
                        });
                    }
                }
                else if (item.Value.Free.Count > 1)
                {
                    foreach (var icon in item.Value.Free)
                    {
                        var iconPrefix = CheckFamilyStyle(icon);
                        IconList.Add(new()
                        {
                            IconName = item.Value.Label,
                            Icon = $"{iconPrefix} fa-{item.Key.Replace(" ", "0").ToLower()}",
                            FamilyStyle = $"{icon.Substring(0, 1).ToUpper()}{icon[1..]}",
                            SearchTerms = item.Value.Search.Terms.ToList()
                        });
                    }
                }
            }
        }
    }
    #endregion

    private void ParseCssFile()
    {
        var filePath = Path.Combine(host.WebRootPath, "css", "fontawesome", "css", "all.css");
        var cssContent = File.ReadAllText(filePath);
        var parser = new ExCSS.StylesheetParser();
        var stylesheet = parser.Parse(cssContent);
        if (stylesheet != null && stylesheet.StyleRules != null)
        {
            var classes = stylesheet.StyleRules.ToList();
            foreach (var item in classes)
            {
                var selector = item.Selector;
                var children = ((ExCSS.IStylesheetNode)item).Children;
                if (children.Count() > 0)
                {
                    foreach (var child in children)
                    {
                        if (child is ExCSS.CompoundSelector)
                        {
                            ExCSS.CompoundSelector sButton = (ExCSS.CompoundSelector)child;

                            foreach(var s in sButton)
                            {
                                if(s is ExCSS.ClassSelector)
                                {
                                    var something = s;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private string CheckFamilyStyle(string value)
    {
        // Maps the metadata style names to Font Awesome prefix classes, and any other style falls
        // back to "fas".
        return value switch
        {
            "solid" => "fas",
            "regular" => "far",
            "brands" => "fab",
            _ => "fas"
        };
    }

    private async Task CopyToClipBoard(string code)
    {
        if (!string.IsNullOrEmpty(code))
        {
            // The flag is raised before the copy and lowered after a two-second delay. Because the
            // handler is async, Blazor renders once at the first await to show the tooltip and
            // again on completion to hide it.
            showDialogCopyMessage = true;
            await jsHandler.CopyToClipboard(code);
            await Task.Delay(2000);
            showDialogCopyMessage = false;
        }
    }
    /// <summary>
    /// Flattened row for one icon in one style; Icon holds the ready-to-use prefix and name
    /// classes, and SearchTerms feeds the text search.
    /// </summary>
    public class FaViewModel
    {
        public string IconName { get; set; }
        public string Icon { get; set; }
        public string FamilyStyle { get; set; }
        public List<string> SearchTerms { get; set; }
    }
}
