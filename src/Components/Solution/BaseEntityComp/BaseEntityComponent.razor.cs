/*
 * Renders the editor page for one base entity that arrives through a cascading parameter. The page
 * has a breadcrumb and an apply-changes bar. It also has a button that opens a dialog for
 * promoting the entity to a business entity, and a tab strip with a property list and detail pane,
 * a quick editor grid, a read-only attributes table and a source view. BuildRenderTree builds the
 * tree by hand and hands most tabs and the dialog to private builder methods, which read the
 * shared fields selectedItem, SelectedProperty, quickEditorUiRole, bseName and bseNameErrors. The
 * Uri parameter feeds state in: OnParametersSetAsync splits it on '/' to pick the tab and
 * property, while tab and property changes push a new address out through the URI update service.
 * Button handlers call the OLE DB, editor and business entity services, then either re-render or
 * commit through the captured ApplyChangeComponent, and event handlers attached during
 * initialization and parameter setting are detached in Dispose.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http.Extensions;
using Pluralize.NET;
using Pelvevan.Blazor.Editor.Components.General;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Blazor.Editor.Components.Solution;
using Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp;
using Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp.SourceComponents;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Core;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Layouts;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using Label = Pelvevan.Models.EditModel.Label;
using Property = Pelvevan.Models.EditModel.Property;

namespace Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp
{
    /// <summary>
    /// BaseEntity component for managing and displaying base entity information.
    /// </summary>
    public class BaseEntityComponent : PelvevanSolutionComponentBase, IDisposable
    {
        #region Private Variables
        private SfDialog changesDialog;
        /// <summary>
        /// Property held back while the change dialog is open; IgnoreChangesForNow makes it the
        /// SelectedProperty and CancelNavigation leaves the current selection in place.
        /// </summary>
        private Property nextProperty;

        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it stays null until the
        /// component has rendered with a non-null BaseEntityModel. CreateCreator and CreateModifier
        /// call it, and their buttons exist only in that same non-null branch.
        /// </summary>
        private ApplyChangeComponent applyChangeComp;

        private bool showAttributesCols = true;
        private bool showLabelCol = true;
        private bool showChangeDialog = false;

        /// <summary>
        /// Bound two-way to the Visible of the Add Business Entity dialog: ShowPopup sets it true
        /// to open the dialog, and SaveBusinessEntityPreCheck sets it false once validation passes.
        /// </summary>
        private bool newBSEPopup = false;
        /// <summary>
        /// Name typed into the promotion dialog. ShowPopup may prefill it with the base entity
        /// name; otherwise it keeps whatever text was left from the previous opening.
        /// </summary>
        private string bseName = "";
        /// <summary>
        /// Validation messages listed above the name box. Each Add click replaces this with a fresh
        /// empty list before the checks run, so old messages never pile up.
        /// </summary>
        private List<string> bseNameErrors = new();
        /// <summary>
        /// Chooses which column group the quick editor shows, either "Attributes" or "Label". Cells
        /// of the inactive group are still rendered but carry d-none, so switching roles only swaps
        /// CSS classes.
        /// </summary>
        private string quickEditorUiRole = "Attributes";


        [Inject]
        private IPluralize pluralize { get; set; }


        [Inject]
        private IBaseEntityEditService baseEES { get; set; }
        [Inject]
        private IEditorService ES { get; set; }
        [Inject]
        private IDataTypeService dataTypeService { get; set; }
        [Inject]
        private IPelvevanJsHandler jsHandler { get; set; }
        [Inject]
        private IOledbService oledbService { get; set; }
        /// <summary>
        /// Supplies the business entity list, used both for the duplicate-name check and to find
        /// the business entity that shares this base entity's name after creator or modifier
        /// columns are added.
        /// </summary>
        [Inject]
        private IBusinessEntityEditService businessEES { get; set; }
        [Inject]
        private IEditorService editorService { get; set; }
        /// <summary>
        /// Receives a UriInfo each time the tab or property selection changes, so the browser
        /// address follows the view.
        /// </summary>
        [Inject]
        private IAppUriUpdate uriUpdate { get; set; }

        /// <summary>
        /// Shared application state: raises DataTypeChanged and shows success or error
        /// notifications. It also records solutions with pending work after a promotion.
        /// </summary>
        [Inject]
        private IEditorAppState appState { get; set; }
        /// <summary>
        /// Captured SfTab instance, null before the first render. HandleTabSelection and
        /// DeSelectProperty read tab IDs through it, so both depend on the tab having rendered.
        /// </summary>
        private SfTab baseEntityTab;
        /// <summary>
        /// Zero-based index of the active tab. It is bound two-way to SfTab.SelectedItem and
        /// overwritten from the Uri by ActivateTab.
        /// </summary>
        private int selectedItem;
        #endregion

        #region Public Variables
        /// <summary>
        /// Entity being edited, supplied by an ancestor cascading value named "BaseEntityModel".
        /// When it is null only a placeholder is rendered, and the tab builders never run.
        /// </summary>
        [CascadingParameter(Name = "BaseEntityModel")]
        public BaseEntityEditModel BaseEntityModel { get; set; }

        /// <summary>
        /// Slash-separated address. The segment at index 5 names a tab, index 6 a property name,
        /// and index 7 an extra layer that SelectProperty carries over.
        /// </summary>
        [Parameter]
        public string Uri { get; set; }

        #endregion

        #region Reloading Function

        /// <summary>
        /// Handles tab selection event.
        /// </summary>
        /// <param name="args">Tab selection arguments.</param>
        private void HandleTabSelection(SelectEventArgs args)
        {
            // Takes the ID string of the newly selected tab item, for example "QuickEditor",
            // rather than its index. It then publishes an address holding the entity name and that
            // ID as the only layer, which drops any property segment from the earlier address.
            var tempID = baseEntityTab.GetTabItemByIndex(args.SelectedIndex).ID;
            UriInfo uriInfo = new UriInfo(false, false, UriInfo.UriEntityType.BaseEntity, BaseEntityModel.Name, new List<string> { tempID });
            uriUpdate.InvokeBaseEntityUriUpdate(uriInfo);
        }

        /// <summary>
        /// Method for setting and controlling base entity selected tap
        /// </summary>
        /// <param name="value"></param>
        private void ActivateTab(string value)
        {
            // Removes spaces and lower-cases the text, so "Quick Editor", "QuickEditor" and
            // "quickeditor" all reach the "quickeditor" case and select index 1. A null value
            // would throw here; the only caller passes a non-empty segment.
            string processedValue = value.Replace(" ", "").ToLower();
            switch (processedValue)
            {
                case "properties":
                    selectedItem = 0;
                    break;
                case "quickeditor":
                    selectedItem = 1;
                    break;
                case "attributes":
                    selectedItem = 2;
                    break;
                // Index 3 is the fourth TabItem that BuildTabItems emits, the one with ID
                // "Source".
                case "relations":
                    selectedItem = 3;
                    break;
                // Any text that matches no case falls back to the first tab, Properties, at index
                // 0.
                default:
                    selectedItem = 0;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Method for preventing the user to swipe and change tab by mouse
        /// </summary>
        /// <param name="args"></param>
        public void DisableSwiping(SelectingEventArgs args)
        {
            // Cancelling a swiped selection stops that tab change. Header clicks also pass through
            // this handler but leave Cancel untouched, so they still switch tabs.
            if (args.IsSwiped)
            {
                args.Cancel = true;
            }
        }

        #region Parameters/Base Methods

        /// <summary>
        /// Method to handle the called for presence of base entity
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Every builder below reads BaseEntityModel, so without a model the code emits only
            // the static placeholder markup and nothing else.
            if (BaseEntityModel == null)
            {
                builder.AddMarkupContent(0, "<div class=\" h-100 d-flex align-items-center justify-content-center radial-background\"><div><h1 class=\"display-4\">Base Entity not selected!</h1>\n<p class=\"lead\">Please select a Base Entity from the list</p></div></div>");
            }
            else
            {
                // Sequence numbers are fixed literals, one per source position, as Blazor's
                // diffing needs for hand-built trees. Keep them unique and stable when frames are
                // inserted or moved.
                builder.OpenComponent<BaseEntityBreadCrumbComponent>(1);
                // Because the callback is created with this as its receiver, Blazor re-renders
                // this component after the breadcrumb invokes it, even though UpdateBreadCrumbUi
                // also calls StateHasChanged.
                builder.AddAttribute(2, "UpdateUi", EventCallback.Factory.Create(this, UpdateBreadCrumbUi));
                builder.CloseComponent();

                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "d-flex align-items-center");
                builder.OpenComponent<ApplyChangeComponent>(5);
                builder.AddAttribute(6, "EditModel", (BaseEditModel)BaseEntityModel);
                // Stores the rendered ApplyChangeComponent so that the creator and modifier
                // handlers can trigger its ApplyChanges.
                builder.AddComponentReferenceCapture(7, component => applyChangeComp = (ApplyChangeComponent)component);
                builder.CloseComponent();
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "ms-auto me-2");
                builder.OpenElement(10, "button");
                builder.AddAttribute(11, "class", "btn btn-primary");
                // ShowPopup loads BeList before the dialog opens, and SaveBusinessEntityPreCheck
                // depends on that list being present.
                builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowPopup));
                builder.AddMarkupContent(13, "\n                Add BusinessEntity\n            ");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenComponent<SfTab>(14);
                // SelectedItem and SelectedItemChanged form a two-way binding. The tab writes
                // index changes back into selectedItem, so later renders keep the tab the user
                // chose.
                builder.AddAttribute(15, "SelectedItem", selectedItem);
                builder.AddAttribute(16, "SelectedItemChanged", EventCallback.Factory.Create<int>(this, value => selectedItem = value));
                builder.AddAttribute(17, "ChildContent", (RenderFragment)BuildTabContent);
                builder.AddComponentReferenceCapture(18, component => baseEntityTab = (SfTab)component);
                builder.CloseComponent();

                builder.OpenComponent<SfDialog>(19);
                builder.AddAttribute(20, "CloseOnEscape", true);
                builder.AddAttribute(21, "IsModal", true);
                builder.AddAttribute(22, "ShowCloseIcon", true);
                builder.AddAttribute(23, "MinHeight", "500px");
                builder.AddAttribute(24, "Width", "700px");
                // The Visible/VisibleChanged pair keeps newBSEPopup in step when the dialog is
                // closed with Escape or the close icon.
                builder.AddAttribute(25, "Visible", newBSEPopup);
                builder.AddAttribute(26, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => newBSEPopup = value));
                builder.AddAttribute(27, "ChildContent", (RenderFragment)BuildBusinessEntityDialog);
                builder.CloseComponent();
            }
        }

        private void BuildTabContent(RenderTreeBuilder builder)
        {
            // Both the previous and next transitions use no effect and a 50 ms duration, so tab
            // changes appear almost at once.
            builder.OpenComponent<TabAnimationSettings>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(animation =>
            {
                animation.OpenComponent<TabAnimationPrevious>(2);
                animation.AddAttribute(3, "Effect", AnimationEffect.None);
                animation.AddAttribute(4, "Duration", 50);
                animation.CloseComponent();
                animation.OpenComponent<TabAnimationNext>(5);
                animation.AddAttribute(6, "Effect", AnimationEffect.None);
                animation.AddAttribute(7, "Duration", 50);
                animation.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<TabEvents>(8);
            // Selected fires after a change and rewrites the address. Selecting fires before the
            // change and can cancel swipes.
            builder.AddAttribute(9, "Selected", EventCallback.Factory.Create<SelectEventArgs>(this, HandleTabSelection));
            builder.AddAttribute(10, "Selecting", EventCallback.Factory.Create<SelectingEventArgs>(this, DisableSwiping));
            builder.CloseComponent();

            builder.OpenComponent<TabItems>(11);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildTabItems);
            builder.CloseComponent();
        }

        private void BuildTabItems(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TabItem>(0);
            // These ID strings are what HandleTabSelection and DeSelectProperty place in the
            // address, and what ActivateTab matches after lower-casing. Renaming one changes the
            // URLs produced and may stop incoming URLs from selecting that tab.
            builder.AddAttribute(1, "ID", "Properties");
            // The Properties header is a template rather than plain text so it can carry the
            // audit-column warning icon and tooltip.
            builder.AddAttribute(2, "HeaderTemplate", (RenderFragment)BuildPropertiesHeader);
            builder.AddAttribute(3, "ContentTemplate", (RenderFragment)BuildPropertiesContent);
            builder.CloseComponent();

            builder.OpenComponent<TabItem>(4);
            builder.AddAttribute(5, "ID", "QuickEditor");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<TabHeader>(7);
                header.AddAttribute(8, "Text", "Quick Editor");
                header.CloseComponent();
            }));
            builder.AddAttribute(9, "ContentTemplate", (RenderFragment)BuildQuickEditor);
            builder.CloseComponent();

            builder.OpenComponent<TabItem>(10);
            builder.AddAttribute(11, "ID", "Attributes");
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<TabHeader>(13);
                header.AddAttribute(14, "Text", "Attributes");
                header.CloseComponent();
            }));
            builder.AddAttribute(15, "ContentTemplate", (RenderFragment)BuildAttributesTab);
            builder.CloseComponent();

            builder.OpenComponent<TabItem>(16);
            builder.AddAttribute(17, "ID", "Source");
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<TabHeader>(19);
                header.AddAttribute(20, "Text", "Source");
                header.CloseComponent();
            }));
            // The Source tab renders BaseEntitySourceComponent and passes it no parameters from
            // here.
            builder.AddAttribute(21, "ContentTemplate", (RenderFragment)(content =>
            {
                content.OpenComponent<BaseEntitySourceComponent>(22);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void BuildPropertiesHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // The title is empty when at least one of Created/CreatedBy and at least one of
            // Modified/ModifiedBy exist; otherwise it explains the warning. Example: with
            // properties Id, Name and Created, no Modified or ModifiedBy is found, so the tooltip
            // "Creator or Modifier Log not found" appears.
            builder.AddAttribute(1, "title", BaseEntityModel.Properties.Property.Any(x => x.BaseEntityPropertyName == "Created" || x.BaseEntityPropertyName == "CreatedBy") && BaseEntityModel.Properties.Property.Any(x => x.BaseEntityPropertyName == "Modified" || x.BaseEntityPropertyName == "ModifiedBy") ? "" : "Creator or Modifier Log not found");
            builder.AddMarkupContent(2, "\n                        Properties\n");
            // This is the negation of the title condition, so the warning icon appears exactly
            // when the tooltip text is non-empty.
            if (!BaseEntityModel.Properties.Property.Any(x => x.BaseEntityPropertyName == "Created" || x.BaseEntityPropertyName == "CreatedBy") || !BaseEntityModel.Properties.Property.Any(x => x.BaseEntityPropertyName == "Modified" || x.BaseEntityPropertyName == "ModifiedBy"))
            {
                builder.AddMarkupContent(3, "<i class=\"ml-2 fas fa-exclamation-circle text-warning\"></i>");
            }
            builder.CloseElement();
        }

        private void BuildPropertiesContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "property-container height-overflow-control-wrapper");
            builder.OpenComponent<SfSplitter>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(splitter =>
            {
                splitter.OpenComponent<SplitterPanes>(4);
                splitter.AddAttribute(5, "ChildContent", (RenderFragment)BuildPropertyPanes);
                splitter.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildPropertyPanes(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SplitterPane>(0);
            // The left pane is a fixed, non-resizable 400px list that can collapse. The second
            // pane takes the remaining width for the property detail editor.
            builder.AddAttribute(1, "Collapsible", true);
            builder.AddAttribute(2, "Resizable", false);
            builder.AddAttribute(3, "Size", "400px");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildPropertyList);
            builder.CloseComponent();

            builder.OpenComponent<SplitterPane>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildPropertyDetail);
            builder.CloseComponent();
        }

        private void BuildPropertyList(RenderTreeBuilder builder)
        {
            // AddPropertyDialog receives the model itself. Its PropertyListUpdated callback
            // re-renders this component so that new properties show up in the list below.
            builder.OpenComponent<AddPropertyDialog>(0);
            builder.AddAttribute(1, "BaseEntity", BaseEntityModel);
            builder.AddAttribute(2, "PropertyListUpdated", EventCallback.Factory.Create(this, PropertyListChanged));
            builder.CloseComponent();

            builder.OpenElement(3, "table");
            builder.AddAttribute(4, "class", "property-table table table-sm table-hover w-auto mx-2 table-valign-center");
            builder.AddAttribute(5, "style", "width:350px;");
            builder.OpenElement(6, "tbody");

            // The Create Id row appears only while no property is flagged PrimaryKey. Once
            // CreateId succeeds and re-renders, this check fails and the row disappears.
            if (!BaseEntityModel.Properties.Property.Any(x => x.PrimaryKey))
            {
                builder.OpenElement(7, "tr");
                builder.AddMarkupContent(8, "<td></td>\n");
                builder.OpenElement(9, "td");
                builder.OpenElement(10, "button");
                builder.AddAttribute(11, "class", "btn btn-sm btn-primary ");
                builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateId));
                builder.AddAttribute(13, "title", "Create primary key for " + BaseEntityModel.Name);
                builder.AddMarkupContent(14, "\n                                                            Create Id\n                                                        ");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(15, "\n<td></td>\n<td></td>");
                builder.CloseElement();
            }

            // Each property gets its own row component, and all rows share sequence number 16, so
            // Blazor matches them by their order in the loop.
            foreach (var property in BaseEntityModel.Properties.Property)
            {
                builder.OpenComponent<BaseEntityPropertyListRowComponent>(16);
                builder.AddAttribute(17, "Property", property);
                builder.AddAttribute(18, "PropertyListUpdated", EventCallback.Factory.Create(this, StateHasChanged));
                // Selecting a row assigns SelectedProperty directly. Because the callback targets
                // this component, it re-renders and the detail pane switches to that property.
                builder.AddAttribute(19, "PropertySelected", EventCallback.Factory.Create<Property>(this, prop => SelectedProperty = prop));
                builder.AddAttribute(20, "SelectedProperty", SelectedProperty);
                builder.AddAttribute(21, "Uri", Uri);
                builder.CloseComponent();
            }

            // The Create Creator row needs non-empty column info and shows only while neither
            // Created nor CreatedBy exists. Example: with four DbColumnInfos and properties Id and
            // Name the button shows; once CreatedBy is added it is hidden.
            if (BaseEntityModel.DbColumnInfos != null && BaseEntityModel.DbColumnInfos.Count > 0 && !BaseEntityModel.Properties.Property.Any(x => x.BaseEntityPropertyName == "Created" || x.BaseEntityPropertyName == "CreatedBy"))
            {
                builder.OpenElement(22, "tr");
                builder.AddMarkupContent(23, "<td></td>\n");
                builder.OpenElement(24, "td");
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "title", "Generate creators properties");
                builder.AddAttribute(27, "class", "text-nowrap");
                builder.OpenElement(28, "button");
                builder.AddAttribute(29, "class", "btn btn-sm btn-primary");
                builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateCreator));
                builder.AddContent(31, "Create Creator");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(32, "\n<td></td>\n<td></td>");
                builder.CloseElement();
            }

            // The Create Modifier row uses the same rule for Modified/ModifiedBy, so either row
            // can be visible on its own.
            if (BaseEntityModel.DbColumnInfos != null && BaseEntityModel.DbColumnInfos.Count > 0 && !BaseEntityModel.Properties.Property.Any(x => x.BaseEntityPropertyName == "Modified" || x.BaseEntityPropertyName == "ModifiedBy"))
            {
                builder.OpenElement(33, "tr");
                builder.AddMarkupContent(34, "<td></td>\n");
                builder.OpenElement(35, "td");
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "title", "Generate modifiers properties");
                builder.AddAttribute(38, "class", "text-nowrap");
                builder.OpenElement(39, "button");
                builder.AddAttribute(40, "class", "btn btn-sm btn-primary");
                builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CreateModifier));
                builder.AddContent(42, "Create Modifier");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(43, "\n<td></td>\n<td></td>");
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildPropertyDetail(RenderTreeBuilder builder)
        {
            // When no property is selected, for example because no row has been clicked or the Uri
            // named an unknown property, the pane shows a placeholder.
            if (SelectedProperty == null)
            {
                builder.AddMarkupContent(0, "<div class=\"h-100 d-flex align-items-center justify-content-center radial-background no-property \"><div><h1 class=\"display-4\">Property not selected!</h1>\n<p class=\"lead\">Please select a property from the list</p></div></div>");
            }
            else
            {
                // The detail editor gets the current Uri along with the selected property.
                builder.OpenComponent<BaseEntityPropertyComponent>(1);
                builder.AddAttribute(2, "Uri", Uri);
                builder.AddAttribute(3, "Property", SelectedProperty);
                builder.CloseComponent();
            }
        }

        private void BuildQuickEditor(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-2 table-responsive position-relative");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex position-absolute");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "btn-group p-0 m-0 d-flex py-2");
            builder.AddAttribute(6, "role", "group");
            builder.OpenElement(7, "button");
            // The active class marks the chosen role. Clicking assigns quickEditorUiRole, and
            // because the callback targets this component, the re-render swaps every column's
            // d-none class.
            builder.AddAttribute(8, "class", "btn btn-outline-secondary px-1 py-0 " + (quickEditorUiRole == "Attributes" ? "active" : ""));
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => quickEditorUiRole = "Attributes"));
            // Suppresses the browser's default click action, so only the role change runs.
            builder.AddEventPreventDefaultAttribute(10, "onclick", true);
            builder.AddContent(11, "Attributes");
            builder.CloseElement();
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "class", "btn btn-outline-secondary px-1 py-0 " + (quickEditorUiRole == "Label" ? "active" : ""));
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => quickEditorUiRole = "Label"));
            builder.AddEventPreventDefaultAttribute(15, "onclick", true);
            builder.AddContent(16, "Label");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "quick-editor-table-wrapper");
            builder.OpenElement(19, "table");
            builder.AddAttribute(20, "class", "table table-sm table-valign-center");

            builder.OpenElement(21, "thead");
            builder.OpenElement(22, "tr");
            // The first header row groups columns: Attributes spans 5 columns and Label spans 4,
            // and each group is hidden with d-none when its role is inactive.
            builder.AddMarkupContent(23, "<th></th>\n");
            builder.OpenElement(24, "th");
            builder.AddAttribute(25, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
            builder.AddAttribute(26, "colspan", "5");
            builder.AddContent(27, "Attributes");
            builder.CloseElement();
            builder.OpenElement(28, "th");
            builder.AddAttribute(29, "class", quickEditorUiRole == "Label" ? "" : "d-none");
            builder.AddAttribute(30, "colspan", "4");
            builder.AddContent(31, "Label");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(32, "tr");
            builder.AddMarkupContent(33, "<th class>Name</th>\n");
            builder.OpenElement(34, "th");
            builder.AddAttribute(35, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
            builder.AddContent(36, "Datatype");
            builder.CloseElement();
            builder.OpenElement(37, "th");
            builder.AddAttribute(38, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
            builder.AddContent(39, "Keep Unique");
            builder.CloseElement();
            builder.OpenElement(40, "th");
            builder.AddAttribute(41, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
            builder.AddContent(42, "Required");
            builder.CloseElement();
            builder.OpenElement(43, "th");
            builder.AddAttribute(44, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
            builder.AddContent(45, "InputMask");
            builder.CloseElement();
            builder.OpenElement(46, "th");
            builder.AddAttribute(47, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
            builder.AddContent(48, "Value Format");
            builder.CloseElement();
            builder.OpenElement(49, "th");
            builder.AddAttribute(50, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
            builder.AddContent(51, "Treat as Boolean");
            builder.CloseElement();
            builder.OpenElement(52, "th");
            builder.AddAttribute(53, "class", quickEditorUiRole == "Label" ? "" : "d-none");
            builder.AddContent(54, "Label");
            builder.CloseElement();
            builder.OpenElement(55, "th");
            builder.AddAttribute(56, "class", quickEditorUiRole == "Label" ? "" : "d-none");
            builder.AddContent(57, "Control Type");
            builder.CloseElement();
            builder.OpenElement(58, "th");
            builder.AddAttribute(59, "class", quickEditorUiRole == "Label" ? "" : "d-none");
            builder.AddContent(60, "Style Attribute");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(61, "tbody");
            foreach (var property in BaseEntityModel.Properties.Property)
            {
                // Properties whose database type is varbinary get no row. DbColumnInfo is read
                // without a null check, so every property must carry one here.
                if (property.DbColumnInfo.DATA_TYPE != "varbinary")
                {
                    builder.OpenElement(62, "tr");

                    builder.OpenElement(63, "td");
                    builder.AddAttribute(64, "class", "");
                    builder.AddContent(65, property.BaseEntityPropertyName);
                    // Required properties get a star icon next to their name. Because the Required
                    // switch in the same row edits this flag, toggling it changes the icon on the
                    // next render.
                    if (property.Required)
                    {
                        builder.AddMarkupContent(66, "<span class=\"dialog-icon-container\" title=\"Property is required\"><i class=\"dialog-icon fas fa-star-of-life\"></i></span>");
                    }
                    builder.CloseElement();

                    builder.OpenElement(67, "td");
                    builder.AddAttribute(68, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
                    builder.OpenComponent<DatatypeDropDownlist>(69);
                    builder.AddAttribute(70, "Value", property.DataType);
                    // The dropdown writes the chosen data type straight into the property object
                    // in the model.
                    builder.AddAttribute(71, "ValueChanged", new Action<string>(value => property.DataType = value));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.OpenElement(72, "td");
                    builder.AddAttribute(73, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
                    // Checked, CheckedChanged and CheckedExpression form the expanded
                    // @bind-Checked pattern, so each toggle lands directly on the property held by
                    // BaseEntityModel.
                    builder.OpenComponent<SfSwitch<bool>>(74);
                    builder.AddAttribute(75, "Checked", property.KeepUnique);
                    builder.AddAttribute(76, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => property.KeepUnique = value));
                    builder.AddAttribute(77, "CheckedExpression", (Expression<Func<bool>>)(() => property.KeepUnique));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.OpenElement(78, "td");
                    builder.AddAttribute(79, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
                    builder.OpenComponent<SfSwitch<bool>>(80);
                    builder.AddAttribute(81, "Checked", property.Required);
                    builder.AddAttribute(82, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => property.Required = value));
                    builder.AddAttribute(83, "CheckedExpression", (Expression<Func<bool>>)(() => property.Required));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.OpenElement(84, "td");
                    builder.AddAttribute(85, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
                    builder.OpenElement(86, "div");
                    builder.AddAttribute(87, "class", "d-flex");
                    builder.OpenComponent<SfTextBox>(88);
                    builder.AddAttribute(89, "Value", property.InputMask);
                    builder.AddAttribute(90, "ValueChanged", EventCallback.Factory.Create<string>(this, value => property.InputMask = value));
                    builder.AddAttribute(91, "ValueExpression", (Expression<Func<string>>)(() => property.InputMask));
                    builder.CloseComponent();
                    // FormatEditor starts from the current mask and data type. Its OnValueChange
                    // goes through SetFormat, which stores the mask and re-renders so the text box
                    // beside it shows the new value.
                    builder.OpenComponent<FormatEditor>(92);
                    builder.AddAttribute(93, "Format", property.InputMask);
                    builder.AddAttribute(94, "DataType", property.DataType);
                    builder.AddAttribute(95, "OnValueChange", EventCallback.Factory.Create<string>(this, x => SetFormat(property, x)));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(96, "td");
                    builder.AddAttribute(97, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
                    builder.OpenElement(98, "div");
                    builder.AddAttribute(99, "class", "d-flex");
                    builder.OpenComponent<SfTextBox>(100);
                    builder.AddAttribute(101, "Value", property.ValueFormat);
                    builder.AddAttribute(102, "ValueChanged", EventCallback.Factory.Create<string>(this, value => property.ValueFormat = value));
                    builder.AddAttribute(103, "ValueExpression", (Expression<Func<string>>)(() => property.ValueFormat));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(104, "td");
                    builder.AddAttribute(105, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
                    builder.OpenElement(106, "div");
                    builder.AddAttribute(107, "class", "d-flex");
                    builder.OpenComponent<SfTextBox>(108);
                    builder.AddAttribute(109, "Value", property.ValueFormat);
                    builder.AddAttribute(110, "ValueChanged", EventCallback.Factory.Create<string>(this, value => property.ValueFormat = value));
                    builder.AddAttribute(111, "ValueExpression", (Expression<Func<string>>)(() => property.ValueFormat));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(112, "td");
                    builder.AddAttribute(113, "class", quickEditorUiRole == "Attributes" ? "" : "d-none");
                    builder.OpenComponent<SfSwitch<bool>>(114);
                    builder.AddAttribute(115, "Checked", property.TreatAsBoolean);
                    builder.AddAttribute(116, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => property.TreatAsBoolean = value));
                    builder.AddAttribute(117, "CheckedExpression", (Expression<Func<bool>>)(() => property.TreatAsBoolean));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.OpenElement(118, "td");
                    builder.AddAttribute(119, "class", quickEditorUiRole == "Label" ? "" : "d-none");
                    builder.OpenComponent<SfTextBox>(120);
                    builder.AddAttribute(121, "Placeholder", "BaseEntity label is not set");
                    // Label edits go into property.Label, which is read without a null check and
                    // so must exist for every listed property.
                    builder.AddAttribute(122, "Value", property.Label.LabelText);
                    builder.AddAttribute(123, "ValueChanged", EventCallback.Factory.Create<string>(this, value => property.Label.LabelText = value));
                    builder.AddAttribute(124, "ValueExpression", (Expression<Func<string>>)(() => property.Label.LabelText));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.OpenElement(125, "td");
                    builder.AddAttribute(126, "class", quickEditorUiRole == "Label" ? "" : "d-none");
                    builder.OpenComponent<SfDropDownList<string, string>>(127);
                    // The control type choices come from the static Label.ListOfControlTypes list.
                    builder.AddAttribute(128, "DataSource", (IEnumerable<string>)Label.ListOfControlTypes);
                    builder.AddAttribute(129, "Value", property.Label.ControlType);
                    builder.AddAttribute(130, "ValueChanged", EventCallback.Factory.Create<string>(this, value => property.Label.ControlType = value));
                    builder.AddAttribute(131, "ValueExpression", (Expression<Func<string>>)(() => property.Label.ControlType));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.OpenElement(132, "td");
                    builder.AddAttribute(133, "class", quickEditorUiRole == "Label" ? "" : "d-none");
                    builder.OpenComponent<CssStyleEditor>(134);
                    builder.AddAttribute(135, "Value", property.Label.ControlStyleAttribute);
                    // Style edits from CssStyleEditor are written to the label's
                    // ControlStyleAttribute.
                    builder.AddAttribute(136, "ValueChanged", EventCallback.Factory.Create<string>(this, value => property.Label.ControlStyleAttribute = value));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildAttributesTab(RenderTreeBuilder builder)
        {
            // The Attributes tab is a read-only table of name, domain, version and business object
            // name; none of these can be edited here.
            builder.OpenElement(0, "table");
            builder.AddAttribute(1, "class", "table table-sm");
            builder.OpenElement(2, "tbody");

            builder.OpenElement(3, "tr");
            builder.AddMarkupContent(4, "<td>Name</td>\n");
            builder.OpenElement(5, "td");
            builder.AddContent(6, BaseEntityModel.Name);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(7, "tr");
            builder.AddMarkupContent(8, "<td>Domain</td>\n");
            builder.OpenElement(9, "td");
            // The cast to object selects the AddContent overload that renders the value as text.
            builder.AddContent(10, (object)BaseEntityModel.Domain);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(11, "tr");
            builder.AddMarkupContent(12, "<td>Version</td>\n");
            builder.OpenElement(13, "td");
            builder.AddContent(14, BaseEntityModel.Version);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "tr");
            builder.AddMarkupContent(16, "<td>BusinessObjectName</td>\n");
            builder.OpenElement(17, "td");
            builder.AddContent(18, BaseEntityModel.BusinessObjectName);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildBusinessEntityDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DialogTemplates>(0);
            builder.AddAttribute(1, "Header", (RenderFragment)(header =>
            {
                header.AddMarkupContent(2, "<div>\n                    Add Business Entity\n                </div>");
            }));
            builder.AddAttribute(3, "Content", (RenderFragment)(content =>
            {
                content.OpenElement(4, "div");
                content.AddAttribute(5, "class", "bse-content");
                // Each message from the last Add click is listed above the name box with a "* "
                // prefix; an empty list renders nothing.
                foreach (var item in bseNameErrors)
                {
                    content.OpenElement(6, "div");
                    content.AddAttribute(7, "class", "text-danger");
                    content.AddContent(8, "* " + item);
                    content.CloseElement();
                }
                content.OpenElement(9, "div");
                content.AddAttribute(10, "class", "d-flex w-100");
                content.AddMarkupContent(11, "<div class=\"w-25\">Name</div>\n");
                content.OpenElement(12, "div");
                content.AddAttribute(13, "class", "w-75");
                content.OpenComponent<SfTextBox>(14);
                content.AddAttribute(15, "Value", bseName);
                content.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, value => bseName = value));
                content.AddAttribute(17, "ValueExpression", (Expression<Func<string>>)(() => bseName));
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<DialogButtons>(18);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(buttons =>
            {
                buttons.OpenComponent<DialogButton>(20);
                buttons.AddAttribute(21, "IsPrimary", true);
                // The Add button runs the validation checks. The dialog closes only if none of
                // them fail.
                buttons.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveBusinessEntityPreCheck));
                buttons.AddAttribute(23, "ChildContent", (RenderFragment)(label => label.AddContent(24, "Add")));
                buttons.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Business entities loaded by ShowPopup. SaveBusinessEntityPreCheck reads this list, and
        /// it stays null until the dialog has been opened once.
        /// </summary>
        public List<BusinessEntityEditModel> BeList { get; set; }

        protected override void OnInitialized()
        {
            // A data type change raised through app state re-renders this component. The handler
            // is removed again in Dispose.
            appState.DataTypeChanged += RefreshState;
        }

        protected override async Task OnParametersSetAsync()
        {
            if (BaseEntityModel != null)
            {
                // Removing before adding keeps exactly one handler per property when parameters
                // are set repeatedly; three parameter sets still leave one subscription. Removing
                // a handler that is not attached does nothing for C# events.
                foreach (var property in BaseEntityModel.Properties.Property)
                {
                    property.RevalidateRequested -= StateHasChanged;
                    property.RevalidateRequested += StateHasChanged;
                }
            }

            // Example: "a/b/c/d/e/Properties/Name" splits into 7 segments. Index 5 "Properties"
            // selects tab 0, and index 6 "Name" selects the property whose BaseEntityPropertyName
            // is "Name". An empty Uri gives an empty array, so both checks fail and the current
            // tab stays.
            string[] checkUri = !String.IsNullOrEmpty(Uri) ? Uri.Split('/') : Array.Empty<string>();
            if (checkUri.Count() > 5 && !string.IsNullOrEmpty(checkUri[5]))
            {
                ActivateTab(checkUri[5]);
                if (checkUri.Count() > 6 && !string.IsNullOrEmpty(checkUri[6]))
                {
                    // If no property has that name, or the model is null, SelectedProperty becomes
                    // null and the detail pane shows its placeholder.
                    SelectedProperty = BaseEntityModel?.Properties.Property.FirstOrDefault(x => x.BaseEntityPropertyName == checkUri[6]);
                }
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // On the first render only, this waits 100 ms and then scrolls to the element
                // whose id is the prefix followed by the selected property's name. Without a
                // selection it does nothing.
                await Task.Delay(100);
                if (SelectedProperty != null)
                {
                    await jsHandler.ScrollIntoView("base-entity-property-list-items-" + SelectedProperty.BaseEntityPropertyName);
                }
            }
        }

        /// <summary>
        /// InvokeAsync runs the re-render on the renderer's synchronization context, because
        /// DataTypeChanged may be raised outside this component's own event handling.
        /// </summary>
        private void RefreshState() => InvokeAsync(StateHasChanged);

        public BaseEntityComponent()
        {

        }

        #endregion

        #region Bool Setter Func 

        /// <summary>
        /// Method for destoring certain property selection
        /// </summary>
        public void DeSelectProperty()
        {
            // Clearing the selection also rewrites the address to the entity name and the current
            // tab ID. The index is read live from SfTab.SelectedItem.
            SelectedProperty = null;
            var selectedTabID = baseEntityTab.Items[baseEntityTab.SelectedItem].ID;
            UriInfo uriInfo = new UriInfo(false, false, UriInfo.UriEntityType.BaseEntity, BaseEntityModel.Name, new List<string> { selectedTabID });
            uriUpdate.InvokeBaseEntityUriUpdate(uriInfo);
        }

        /// <summary>
        /// Property shown in the detail pane and passed to each list row. It is set from the Uri,
        /// from row clicks, by SelectProperty and by IgnoreChangesForNow.
        /// </summary>
        public Property SelectedProperty { get; set; }
        private void SelectProperty(Property prop)
        {
            // Builds the layers Properties/<name> and carries over a segment at index 7 of the
            // current Uri. Example: a Uri ending in "Properties/Old/Validation" plus a prop named
            // "Email" gives the layers Properties, Email, Validation.
            string subUri = "";
            SelectedProperty = prop;
            string[] splitedUri = !String.IsNullOrEmpty(Uri) ? Uri.Split('/') : Array.Empty<string>();
            if (splitedUri.Count() > 7 && !string.IsNullOrEmpty(splitedUri[7]))
            {
                subUri = splitedUri[7];
            }

            UriInfo uriInfo = new UriInfo(false, false, UriInfo.UriEntityType.BaseEntity, BaseEntityModel.Name, new List<string> { "Properties", prop.BaseEntityPropertyName });
            if(subUri is not null && subUri.Length > 0)
            {
                uriInfo.Layers.Add(subUri);
            }
            uriUpdate.InvokeBaseEntityUriUpdate(uriInfo);

        }

        /// <summary>
        /// Closes the change dialog and moves the selection to the property held back in
        /// nextProperty.
        /// </summary>
        private void IgnoreChangesForNow()
        {
            showChangeDialog = false;
            SelectedProperty = nextProperty;
        }

        private void CancelNavigation()
        {
            showChangeDialog = false;
        }


        public void SetFormat(Property prop, string format)
        {
            // Stores the mask chosen in FormatEditor on the given property. StateHasChanged then
            // refreshes the InputMask text box in that row.
            prop.InputMask = format;
            StateHasChanged();
        }

        #endregion

        #region Creator/Modifier/ID Add

        private void CreateModifier()
        {
            // TryAddModifier reports whether the modifier columns were added. On false nothing is
            // applied and the view stays as it was.
            var isSuccess = oledbService.TryAddModifier(Solution, BaseEntityModel);
            if (isSuccess)
            {
                // The change is applied to the base entity and then to any business entity with
                // the same name, so both models reflect the new properties. Finally
                // applyChangeComp.ApplyChanges runs the apply bar's own commit.
                editorService.ApplyChange(Solution, BaseEntityModel);
                var bEList = businessEES.GetList(Solution);
                if (bEList != null)
                {
                    var be = bEList.FirstOrDefault(x => x.Name == BaseEntityModel.Name);
                    if(be!= null)
                    {
                        editorService.ApplyChange(Solution,be);
                    }
                }
                applyChangeComp.ApplyChanges();
            }
        }

        private void CreateCreator()
        {
            // Same flow as CreateModifier, using TryAddCreator. The business entity is looked up
            // by an exact name match.
            var isSuccess = oledbService.TryAddCreator(Solution, BaseEntityModel);
            if (isSuccess)
            {
                editorService.ApplyChange(Solution, BaseEntityModel);
                var bEList = businessEES.GetList(Solution);
                if (bEList != null)
                {
                    var be = bEList.FirstOrDefault(x => x.Name == BaseEntityModel.Name);
                    if (be != null)
                    {
                        editorService.ApplyChange(Solution, be);
                    }
                }
                applyChangeComp.ApplyChanges();
            }
        }

        /// <summary>
        /// Method for creating primary key
        /// </summary>
        private void CreateId()
        {
            // On success only the base entity is applied, followed by a re-render that hides the
            // Create Id row. ApplyChanges on the apply bar is not called here.
            var isSuccess = oledbService.TryAddId(Solution, BaseEntityModel);
            if (isSuccess)
            {
                var bEList = businessEES.GetList(Solution);
                editorService.ApplyChange(Solution, BaseEntityModel);
                UpdateBreadCrumbUi();
                StateHasChanged();
            }
        }

        private void UpdateBreadCrumbUi()
        {
            // Re-renders so the page picks up changes reported by the breadcrumb.
            StateHasChanged();
        }


        


        private void PropertyListChanged()
        {
            // Re-renders after AddPropertyDialog changes the list, so new rows and the audit
            // buttons update.
            StateHasChanged();
        }

        #endregion

        #region New BusinessEntity

        private void SaveBusinessEntityPreCheck()
        {
            // A new list is created on each click, so messages from an earlier attempt vanish when
            // the name becomes valid.
            bseNameErrors = new();
            // Names are compared exactly and case-sensitively: if "Customer" exists, "Customer"
            // fails this check and "customer" passes it.
            if (BeList.Any(x => x.Name == bseName))
            {
                bseNameErrors.Add("Duplicated Name");
            }
            // Plural names are rejected, so "Orders" is reported here while "Order" passes.
            if (pluralize.IsPlural(bseName))
            {
                bseNameErrors.Add("Name is plural , Please enter singular word");
            }
            // Promotion runs only with no messages. The dialog then closes whether promotion
            // succeeds or fails; failures surface as error notifications.
            if(bseNameErrors.Count == 0)
            {
                AddBusinessEntity();
                newBSEPopup = false;
            }
        }


        private void ShowPopup()
        {
            // Reloads the list each time the dialog opens. The name is prefilled with the base
            // entity name only when no business entity already uses it; otherwise the previous
            // text stays.
            BeList = businessEES.GetList(Solution);
            if(!BeList.Any(x => x.Name == BaseEntityModel.Name))
            {
                bseName = BaseEntityModel.Name;
            }
            newBSEPopup = true;
        }

        /// <summary>
        /// Method for adding BaseEntity to Business Entity
        /// </summary>
        private void AddBusinessEntity()
        {
            // Passes the typed name and null as the last argument, and returns an action result
            // that carries a status and any errors.
            var result = ES.PromoteBaseToBusinessEntity(Solution, BaseEntityModel, bseName, null);

            // On success the user is notified and the solution is marked pending. Otherwise each
            // returned error message becomes its own error notification.
            if (result.Result == PelvevanActionResult.PelvevanActionsResults.SUCCESS)
            {
                appState.InvokeSuccessNotification(BaseEntityModel.Name + " is promoted to BusinessEntity");
                appState.AddPendingSolution(Solution);
            }
            else
            {
                foreach (var error in result.Errors)
                {
                    appState.InvokeErrorNotification(error.Message);
                }

            }
        }

        #endregion




        void IDisposable.Dispose()
        {
            // Detaches the DataTypeChanged handler and every RevalidateRequested handler added in
            // OnParametersSetAsync. Any exception during this is caught and discarded, so Dispose
            // itself does not throw.
            try
            {
                appState.DataTypeChanged -= RefreshState;
                if (BaseEntityModel != null)
                {
                    foreach (var property in BaseEntityModel.Properties.Property)
                    {
                        property.RevalidateRequested -= StateHasChanged;
                    }
                }
            }
            catch (Exception)
            {
            }

        }
    }
}
