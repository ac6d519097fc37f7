/*
 * Shows the properties of each base entity in the controller's model as a filterable table, lets
 * the user pick one, and toggles their Enable flags one at a time or all at once. Picking a row
 * rewrites the browser URL so the property name sits at index 6 of the split path, and
 * OnParametersSetAsync reads that same index back to restore the selection, so both places must
 * agree on it. The filter text, the master switch state and the selected property are fields that
 * the render tree reads. The master switch walks GModel, while the table walks GController.Model.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.ExtendedServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Controllers.CodeGeneratorComponents;

public class GPropertyListComponent : PelvevanSolutionComponentBase
{
    /// <summary>
    /// Scope attribute added to every rendered element so scoped CSS rules apply. The same value
    /// also appears literally inside the markup strings below, so changing it means changing those
    /// strings as well.
    /// </summary>
    private const string CssScope = "b-73txz58g3c";

    private string baseUri;

    [Inject] private NavigationManager NavManager { get; set; } = null!;

    [Inject] private IPelvevanJsHandler? jsHandler { get; set; } = null!;

    [CascadingParameter(Name = "GController")]
    public GController GController { get; set; }
    [Parameter]
    public GModel GModel { get; set; }

    [Parameter]
    public EventCallback<GProperty> PropertySelected { get; set; }

    /// <summary>
    /// Compared by reference in the render loop to decide which row is highlighted.
    /// </summary>
    private GProperty? SelectedGProperty { get; set; }

    /// <summary>
    /// Matched case-insensitively after trimming. The empty default matches every property, because
    /// every name contains the empty string.
    /// </summary>
    public string FilterText { get; set; } = "";

    /// <summary>
    /// Rewrites the URL before storing the selection and raising PropertySelected. Splitting a
    /// pathname that starts with a slash yields an empty first segment, so /a/b/c/d/e/Old splits
    /// into seven parts with Old at index 6.
    /// </summary>
    private async Task SelectProperty(GProperty gProperty)
    {
        var currentUri = await jsHandler.GetLocation();

        var checkUri = currentUri.Pathname.Split("/");
        // When index 6 exists, every segment equal to index 0 or index 6 is removed and the new
        // name is appended after BaseUri. For example, /a/b/c/d/e/Old becomes a/b/c/d/e and then
        // a/b/c/d/e/New. Other segments whose text matches index 6 are removed too, and segments
        // after index 6 are kept.
        if (checkUri.Length > 6)
        {
            checkUri = checkUri.Where(w => w != checkUri[6] && w != checkUri[0]).ToArray();
            var uri = NavManager.BaseUri + string.Join("/", checkUri) + "/" + gProperty.Name;
            await jsHandler.UpdateUrl(uri, true);
        }
        else
        {
            // With six or fewer segments no property name is in the path yet, so the name is
            // appended to the whole current Href.
            await jsHandler.UpdateUrl(currentUri.Href + "/" + gProperty.Name, true);
        }
        SelectedGProperty = gProperty;
        await PropertySelected.InvokeAsync(gProperty);
    }

    private bool switchEnable = true;
    /// <summary>
    /// Sets Enable to the switch value on every property of each GModel base entity whose property
    /// list is not null. It also keeps switchEnable in step so the label flips between Disable All
    /// and Enable All.
    /// </summary>
    private async Task SwitchEnable(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> check)
    {

        switchEnable = check.Checked;

        foreach (var gBaseEntities in GModel.GBaseEntities.BaseEntities)
        {
            if (gBaseEntities.Properties != null)
                foreach (var gProperty in gBaseEntities.Properties.Properties)
                {
                    gProperty.Enable = check.Checked;
                }
        }

        await InvokeAsync(StateHasChanged);
    }
    private bool navigatedFromLookup = false;
    /// <summary>
    /// Restores the selection from the URL. With more than six segments, a property whose name
    /// equals index 6, ignoring case, becomes SelectedGProperty. If several properties match, the
    /// last one scanned wins, and each match triggers a re-render.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        var currentUri = await jsHandler.GetLocation();
        var checkUri = currentUri.Pathname.Split("/");
        if (checkUri.Length > 6)
        {
            foreach (var gBaseEntities in GModel.GBaseEntities.BaseEntities)
            {
                if (gBaseEntities.Properties != null)
                    foreach (var gProperty in gBaseEntities.Properties.Properties)
                    {
                        if (gProperty.Name.ToLower() == checkUri[6].ToLower())
                        {
                            SelectedGProperty = gProperty;
                            await InvokeAsync(StateHasChanged);
                        }
                    }
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Nothing is rendered until the cascaded controller has a model.
        if (GController.Model == null)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-content-between mt-2 mx-2");
        builder.AddAttribute(2, CssScope);
        // The label names what the switch does next: while switchEnable is true it reads Disable
        // All.
        if (switchEnable)
            builder.AddMarkupContent(3, "<span class=\"fs-6\" b-73txz58g3c>Disable All</span>");
        else
            builder.AddMarkupContent(4, "<span class=\"fs-6\" b-73txz58g3c>Enable All</span>");
        builder.OpenComponent<SfSwitch<bool>>(5);
        // ValueChange runs SwitchEnable, which updates every property, while CheckedChanged only
        // stores the bool.
        builder.AddComponentParameter(6, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, SwitchEnable));
        builder.AddComponentParameter(7, "Checked", switchEnable);
        builder.AddComponentParameter(8, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => switchEnable = value));
        builder.AddComponentParameter(9, "CheckedExpression", (Expression<Func<bool>>)(() => switchEnable));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "d-flex flex-column mt-2 ");
        builder.AddAttribute(12, CssScope);
        builder.OpenComponent<SfTextBox>(13);
        builder.AddComponentParameter(14, "CssClass", "mb-2");
        builder.AddComponentParameter(15, "Placeholder", "Filter Properties");
        // Both the committed change and each input event set FilterText, so the table re-filters
        // while the user types.
        builder.AddComponentParameter(16, "ValueChange", EventCallback.Factory.Create<ChangedEventArgs>(this, args => FilterText = args.Value));
        builder.AddComponentParameter(17, "oninput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, args => FilterText = args.Value.ToString()));
        builder.CloseComponent();
        builder.AddMarkupContent(18, "\n\n        ");

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "property-list");
        builder.AddAttribute(21, CssScope);
        builder.OpenElement(22, "table");
        builder.AddAttribute(23, "class", "table table-sm");
        builder.AddAttribute(24, CssScope);
        builder.OpenElement(25, "tbody");
        builder.AddAttribute(26, CssScope);

        // Every base entity gets a header row, even when its properties are null or none of them
        // pass the filter.
        foreach (var baseEntity in GController.Model.GBaseEntities.BaseEntities)
        {
            builder.OpenElement(27, "tr");
            builder.AddAttribute(28, "class", "bg-custom-gray");
            builder.AddAttribute(29, CssScope);
            builder.OpenElement(30, "th");
            builder.AddAttribute(31, CssScope);
            builder.AddContent(32, baseEntity.Name);
            builder.CloseElement();
            builder.CloseElement();

            if (baseEntity.Properties == null)
                continue;

            var filteredProperties = baseEntity.Properties.Properties
                .Where(x => x.Name.ToLower().Contains(FilterText.Trim().ToLower()))
                .ToList();

            foreach (var item in filteredProperties)
            {
                builder.OpenElement(33, "tr");
                // The selected row gets highlight classes. Click propagation is stopped so
                // enclosing elements do not also handle the click.
                builder.AddAttribute(34, "class", "d-flex " + (item == SelectedGProperty ? "bg-primary text-white" : ""));
                builder.AddEventStopPropagationAttribute(35, "onclick", true);
                builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectProperty(item)));
                builder.AddAttribute(37, CssScope);

                builder.OpenElement(38, "td");
                builder.AddAttribute(39, "width", "20px");
                builder.AddAttribute(40, "class", "d-flex justify-content-center");
                builder.AddAttribute(41, CssScope);
                // The three narrow cells show an icon only when the property is a key, is
                // required, or has a non-empty LookupName. Otherwise the cell is rendered empty.
                if (item.KeyProperty)
                    builder.AddMarkupContent(42, "<div title=\"This property has primary key\" b-73txz58g3c><i class=\"fas fa-key align-self-center\" b-73txz58g3c></i></div>");
                builder.CloseElement();
                builder.AddMarkupContent(43, "\n\n                                ");

                builder.OpenElement(44, "td");
                builder.AddAttribute(45, "width", "20px");
                builder.AddAttribute(46, "class", "d-flex justify-content-center");
                builder.AddAttribute(47, CssScope);
                if (item.Required)
                    builder.AddMarkupContent(48, "<div title=\"This property is required\" b-73txz58g3c><i class=\"fas fa-asterisk align-self-center\" b-73txz58g3c></i></div>");
                builder.CloseElement();
                builder.AddMarkupContent(49, "\n\n                                ");

                builder.OpenElement(50, "td");
                builder.AddAttribute(51, "width", "20px");
                builder.AddAttribute(52, "class", "d-flex justify-content-center");
                builder.AddAttribute(53, CssScope);
                if (!string.IsNullOrEmpty(item.LookupName))
                    builder.AddMarkupContent(54, "<div title=\"This property has one or more than one lookup\" b-73txz58g3c><i class=\"fa fa-search align-self-center\" b-73txz58g3c></i></div>");
                builder.CloseElement();
                builder.AddMarkupContent(55, "\n\n                                ");

                builder.OpenElement(56, "td");
                builder.AddAttribute(57, "width", "60%");
                builder.AddAttribute(58, CssScope);
                builder.AddContent(59, item.Name);
                builder.CloseElement();
                builder.AddMarkupContent(60, "\n\n                                ");

                builder.OpenElement(61, "td");
                builder.AddAttribute(62, "width", "80px");
                builder.AddAttribute(63, CssScope);
                // The per-row switch appears only when no base entity in the model is named
                // item.BaseEntityName. Its two-way binding writes straight to item.Enable.
                if (!GController.Model.GBaseEntities.BaseEntities.Any(x => x.Name == item.BaseEntityName))
                {
                    builder.OpenComponent<SfSwitch<bool>>(64);
                    builder.AddComponentParameter(65, "Name", "Enable");
                    builder.AddComponentParameter(66, "CssClass", "sfswitch-custom-width");
                    builder.AddComponentParameter(67, "Checked", item.Enable);
                    builder.AddComponentParameter(68, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => item.Enable = value));
                    builder.AddComponentParameter(69, "CheckedExpression", (Expression<Func<bool>>)(() => item.Enable));
                    builder.CloseComponent();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // Closes tbody, the table, the property-list div and the outer flex-column div, in that
        // order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
