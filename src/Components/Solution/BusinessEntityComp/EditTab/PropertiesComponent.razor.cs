/*
 * Renders a business entity's properties as a two-column editor: a scrollable table on the left
 * lists each base entity with its properties grouped by label header, and an edit pane on the
 * right shows the selected property. Selection comes from two sources. When parameters are set,
 * the `Uri` parameter's path segments choose the property and the expanded section. A click on a
 * row does the same and pushes a matching URI back through `IAppUriUpdate`. The
 * `propertyDeselected` flag decides whether the URI may pick the selection again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using static Pelvevan.Blazor.Editor.Data.UriInfo;
using Property = Pelvevan.Models.EditModel.BusinessEntity.Property;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab;

public class PropertiesComponent : PelvevanSolutionComponentBase
{

    [Inject] private IPelvevanJsHandler jsHandler { get; set; } = null!;
    [Inject] private IBusinessEntityEditService businessEES { get; set; } = null!;
    [Inject] private IBaseEntityEditService baseEES { get; set; } = null!;
    [Inject] private IAppUriUpdate uriUpdate { get; set; } = null!;
    [Inject] private IEditorService editorService { get; set; } = null!;

    /// <summary>
    /// Scoped-CSS attribute added to every rendered element so the component's isolated stylesheet
    /// rules match; the literal markup strings below embed the same value.
    /// </summary>
    private const string CssScope = "b-kuokb5ckh9";

    public Property CandidateForDelete { get; set; }
    public bool ShowDeleteConfirm { get; set; }
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel BSE { get; set; }
    public Property SelectedProperty { get; set; }
    BaseEntityEditModel baseEntity;
    BaseEntity businessBaseEntity;
    BaseEntity businessEntitybaseEntity;
    /// <summary>
    /// Tracks which accordion section of the property edit pane is open; it comes from the eighth
    /// URI segment and is kept in sync by the edit component's `ExpandedItemChanged` callback.
    /// </summary>
    private string deleteTarget = "";
    public bool ShowAvailableProp { get; set; } = false;
    private string expandedItem = "";
    private bool deletePropertyDisabled = false;
    /// <summary>
    /// When true, the URI no longer selects a property during parameter setting; it is set by
    /// deselection or by a re-set with the same entity name, and cleared when a row is clicked.
    /// </summary>
    private bool propertyDeselected = false;

    /// <summary>
    /// Sequence numbers are fixed per source position, so elements emitted inside the loops reuse
    /// the same numbers on every iteration, as the render-tree diff expects.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex");
        builder.AddAttribute(2, CssScope);

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "p-1 mx-2 my-1");
        builder.AddAttribute(5, "style", "overflow: overlay; max-height: 825px; width: 300px;");
        builder.AddAttribute(6, CssScope);

        builder.OpenElement(7, "table");
        builder.AddAttribute(8, "class", "table table-sm table-hover table-valign-center custom-hoverable-table bse-be-property-table");
        builder.AddAttribute(9, CssScope);

        builder.OpenElement(10, "tbody");
        builder.AddAttribute(11, CssScope);

        if (BSE != null)
        {
            foreach (var entity in BSE.BaseEntity)
            {
                var currentEntity = entity;

                builder.OpenElement(12, "tr");
                builder.AddAttribute(13, CssScope);
                builder.OpenElement(14, "th");
                builder.AddAttribute(15, CssScope);
                builder.OpenElement(16, "button");
                builder.AddAttribute(17, "type", "button");
                // The lambda captures this iteration's entity, so each plus button opens the add
                // dialog for its own base entity.
                builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowPropertyAddDialog(currentEntity)));
                builder.AddAttribute(19, "title", "Add more properties of " + currentEntity.Name);
                builder.AddAttribute(20, "class", "btn btn-primary btn-add p-0");
                builder.AddAttribute(21, CssScope);
                builder.AddMarkupContent(22, "<i class=\"fas fa-plus\" b-kuokb5ckh9></i>");
                builder.CloseElement();
                builder.OpenElement(23, "span");
                builder.AddAttribute(24, "class", "ml-2");
                builder.AddAttribute(25, CssScope);
                builder.AddContent(26, currentEntity.Name);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(27, "\n                            <th colspan=\"2\" b-kuokb5ckh9></th>");
                builder.CloseElement();

                // Properties are bucketed by label header and sorted by key; a null or empty
                // header sorts first and is shown as "All".
                var groups = currentEntity.Property
                    .GroupBy(p => p.Label.HeaderText)
                    .OrderBy(g => g.Key)
                    .ToList();

                foreach (var group in groups)
                {
                    builder.OpenElement(28, "tr");
                    builder.AddAttribute(29, CssScope);
                    builder.OpenElement(30, "td");
                    builder.AddAttribute(31, "colspan", "3");
                    builder.AddAttribute(32, CssScope);
                    builder.OpenElement(33, "span");
                    builder.AddAttribute(34, "class", "bg-gray-light card px-2 py-2 ");
                    builder.AddAttribute(35, "style", "font-weight:700");
                    builder.AddAttribute(36, CssScope);
                    builder.AddContent(37, string.IsNullOrEmpty(group.Key) ? "All" : group.Key);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();

                    foreach (var property in group)
                    {
                        var currentProperty = property;

                        builder.OpenComponent<PropertyListRowComponent>(38);
                        builder.AddComponentParameter(39, "BaseEntity", currentEntity);
                        builder.AddComponentParameter(40, "Property", currentProperty);
                        // Lets a row ask this component to re-render after it changes the property
                        // list.
                        builder.AddComponentParameter(41, "PropertyListUpdated", EventCallback.Factory.Create(this, StateHasChanged));
                        builder.AddComponentParameter(42, "SelectedProperty", SelectedProperty);
                        // Clicking a row selects that property and records its owning base
                        // entity's name, which also updates the URI.
                        builder.AddComponentParameter(43, "OnPropertySelect", EventCallback.Factory.Create(this, () => SelectProperty(currentProperty, currentEntity)));
                        builder.AddComponentParameter(44, "IsDeleteDisable", deletePropertyDisabled);
                        builder.CloseComponent();
                    }
                }
            }
        }

        // The add-properties dialog is always in the tree; `IsVisible` toggles it, and
        // `businessEntitybaseEntity` tells it which base entity to add to.
        builder.OpenComponent<AvailablePropertiesComponent>(45);
        builder.AddComponentParameter(46, "BusinessEntitybaseEntity", businessEntitybaseEntity);
        builder.AddComponentParameter(47, "IsVisible", ShowAvailableProp);
        builder.AddComponentParameter(48, "CloseDialog", EventCallback.Factory.Create<bool>(this, CloseDialog));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The edit pane appears only once both a property and its base entity name are known, so a
        // partially resolved selection renders nothing.
        if (SelectedProperty != null && SelectedBaseEntity != null)
        {
            builder.OpenComponent<PropertyEditComponent>(49);
            builder.AddComponentParameter(50, "SelectedProperty", SelectedProperty);
            builder.AddComponentParameter(51, "BaseEntityName", SelectedBaseEntity);
            builder.AddComponentParameter(52, "ExpandedItem", expandedItem);
            // Writes the edit pane's open section back into `expandedItem` so the next row
            // selection can append it to the URI.
            builder.AddComponentParameter(53, "ExpandedItemChanged", EventCallback.Factory.Create<string>(this, value => expandedItem = value));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    private async Task RemoveBaseReference(BaseEntity be, Property businessEntityBaseEntity)
    {
        // Asks the user through JavaScript interop, and removes the property from the base
        // entity's list only if they accept.
        var confirm = await jsHandler.Confirm("Do you confirm to remove refrence to property " + businessEntityBaseEntity.BaseEntityPropertyName);
        if (confirm)
        {
            be.Property.Remove(businessEntityBaseEntity);
        }
    }
    private string beName;
    /// <summary>
    /// Runs on every parameter update. If the entity name matches the previous update, it clears
    /// the selection and blocks URI-driven selection. Otherwise, unless already deselected, it
    /// restores the selection from the URI.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // Deleting is disabled only for a "System" entity.
        deletePropertyDisabled = BSE.Level == "System";

        var bse = this.BSE;

        if (this.beName == BSE.Name)
        {
            this.SelectedProperty = null;
            this.propertyDeselected = true;
        }

        this.beName = BSE.Name;

        if (!this.propertyDeselected)
        {
            if (!string.IsNullOrEmpty(Uri) && Uri.Contains("Properties"))
            {
                // For example, splitting
                // "/editor/sol/BusinessEntities/Customer/Properties/Email/validation" on "/" gives
                // 8 segments with an empty first one. Index 6 is "Email", the property name, and
                // index 7 is "validation", lowercased to "validation" as the expanded item.
                var checkUri = !string.IsNullOrEmpty(Uri) ? Uri.Split("/").Count() : 0;
                if (checkUri > 6)
                {
                    var propertyName = Uri.Split("/")[6];
                    this.SelectProperty(propertyName);
                    var beName = BSE.BaseEntity.FirstOrDefault(b =>
                        b.Property.Any(p => p.BaseEntityPropertyName == propertyName));

                    if (checkUri > 7)
                    {
                        this.expandedItem = Uri.Split("/")[7].ToLower();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear search over every property of every base entity; the first name match wins, and no
    /// match leaves the current selection unchanged.
    /// </summary>
    private void SelectProperty(string propertyName)
    {
        foreach (var b in BSE.BaseEntity)
        {
            foreach (var d in b.Property)
            {
                if (d.BaseEntityPropertyName == propertyName)
                {
                    this.SelectedProperty = d;
                    this.SelectedBaseEntity = b.Name;
                    // Loads the base entity's edit model for the current solution by name.
                    this.baseEntity = this.baseEES.GetBaseEntity(this.Solution, this.SelectedBaseEntity);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Only on the first render, and only if a URI-selected property exists, scrolls to the element
    /// whose id is "delete-property-button-" plus the lowercased property name.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            if (SelectedProperty != null)
            {
                if (!string.IsNullOrEmpty(Uri) && Uri.Contains("Properties"))
                {
                    var checkUri = !string.IsNullOrEmpty(Uri) ? Uri.Split("/").Count() : 0;
                    if (checkUri > 6)
                    {
                        string propertyName = Uri.Split("/")[6];
                        await jsHandler.ScrollIntoView("delete-property-button-" + propertyName.ToLower());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens the add dialog and sets which base entity receives the new properties; both values
    /// reach the dialog on the next render.
    /// </summary>
    private void ShowPropertyAddDialog(BaseEntity baseEntity)
    {
        ShowAvailableProp = true;
        this.businessEntitybaseEntity = baseEntity;
    }

    [Parameter]
    public string Uri { get; set; }

    /// <summary>
    /// Clears the selection and sets the flag so the next parameter update does not restore it from
    /// the URI; it re-renders only if something was selected.
    /// </summary>
    public void PropertyDeselect()
    {
        if (this.SelectedProperty != null)
        {
            this.SelectedProperty = null!;
            this.propertyDeselected = true;
            StateHasChanged();
        }
    }
    /// <summary>
    /// Builds the URI layers "Properties", the property name, and the open section when there is
    /// one, then publishes them as the business entity's URI. Because this clears
    /// `propertyDeselected`, later URI-driven selection can run again.
    /// </summary>
    private void SelectProperty(Property property, BaseEntity businessBe)
    {
        this.propertyDeselected = false;
        SelectedProperty = property;
        this.SelectedBaseEntity = businessBe.Name;
        var uriInfo = new UriInfo(false, false, UriEntityType.BusinessEntities, BSE.Name, new List<string>() { "Properties", SelectedProperty.BaseEntityPropertyName });
        if (!string.IsNullOrEmpty(expandedItem))
        {
            uriInfo.Layers.Add(expandedItem);
        }
        uriUpdate.InvokeBSEUriUpdate(uriInfo);
        this.businessBaseEntity = businessBe;
    }
    /// <summary>
    /// Hides the add-properties dialog; it is wired to the dialog's `CloseDialog` callback.
    /// </summary>
    void CloseDialog()
    {
        ShowAvailableProp = false;
    }
    /// <summary>
    /// Name of the base entity owning `SelectedProperty`, passed to the edit pane as
    /// `BaseEntityName`.
    /// </summary>
    string SelectedBaseEntity;
}
