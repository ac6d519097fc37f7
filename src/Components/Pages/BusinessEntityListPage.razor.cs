/*
 * Renders a Blazor editor page for one solution's business entities: a filterable list in a
 * collapsible left pane and the selected entity's editor in the right pane. OnParametersSetAsync
 * loads the solution, initialises its entities, fetches the list and picks the selected entity by
 * name. Selecting a row raises a URI update that this page also handles in OnBSEUriUpdate; that
 * handler rewrites the route parameters, rebuilds the cascaded path and pushes the browser URL.
 * Service and app-state events replace the list or trigger a re-render; they are subscribed in
 * OnInitialized and removed in Dispose. Promotion and deletion first check the entity, then either
 * confirm through JavaScript or open an in-page dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Application;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Blazor.Components.User;
using Pelvevan.Models.EditModel.BusinessEnitytList;
using Syncfusion.Blazor.Layouts;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    /// <summary>
    /// Each deeper route adds one path segment, and any segment the URL lacks leaves its parameter
    /// null. UpdateCascadingUri relies on this to stop appending at the first empty segment.
    /// </summary>
    [Layout(typeof(Shared.EditorMainLayout))]
    [Route("/Editor/{SolutionId}/BusinessEntities")]
    [Route("/Editor/{SolutionId}/BusinessEntities/{BusinessEntityName}")]
    [Route("/Editor/{SolutionId}/BusinessEntities/{BusinessEntityName}/{AccordionName}")]
    [Route("/Editor/{SolutionId}/BusinessEntities/{BusinessEntityName}/{AccordionName}/{BaseEntityProperty}")]
    [Route("/Editor/{SolutionId}/BusinessEntities/{BusinessEntityName}/{AccordionName}/{BaseEntityProperty}/{AccordionName_L2}")]
    public class BusinessEntityListPage : PelvevanSolutionComponentBase, IDisposable
    {

        /// <summary>
        /// Used twice when deleting: to collect what still references an entity and to remove the
        /// entity.
        /// </summary>
        [Inject]
        private ICleanUpService cleanUpService { get; set; }
        [Inject]
        private IPelvevanJsHandler jsHandler { get; set; }
        [Inject]
        private NavigationManager NavManager { get; set; }
        [Inject]
        private IPelvevanControllerEditService controllerES { get; set; }
        [Inject]
        private IBusinessEntityEditService businessEES { get; set; }
        [Inject]
        private IEditorService es { get; set; }
        [Inject]
        private IAppUriUpdate uriUpdate { get; set; }
        [Inject]
        private IEditorAppState appState { get; set; }
        [Inject]
        IControllerService controllerService { get; set; }
        [Inject]
        private ISolutionService solutionService { get; set; }

        [Parameter]
        public string SolutionId { get; set; }
        [Parameter]
        public string BusinessEntityName { get; set; }
        [Parameter]
        public string AccordionName { get; set; }
        [Parameter]
        public string BaseEntityProperty { get; set; }
        [Parameter]
        public string AccordionName_L2 { get; set; }

        /// <summary>
        /// Set when the solution lookup fails and cleared at the start of every parameter set.
        /// While it is non-empty, the splitter and editor are replaced by an alert.
        /// </summary>
        private string error = null;

        /// <summary>
        /// List rows are marked active by reference equality with this field, not by name. On load
        /// it is matched by case-insensitive name.
        /// </summary>
        public BusinessEntityEditModel? SelectedBE; 
        private string baseUri;
        /// <summary>
        /// Full editor path rebuilt by UpdateCascadingUri from the route parameters and passed to
        /// BusinessEntityComponent as Uri.
        /// </summary>
        private string _uri;

        /// <summary>
        /// Null means still loading: the spinner shows and no table is built.
        /// </summary>
        public List<BusinessEntityEditModel>? BeList { get; set; }

        private BusinessEntityComponent beComp;
        /// <summary>
        /// Shown when promotion is requested for an entity whose main base entity has no property
        /// with ListColumnField "True".
        /// </summary>
        private bool showListColumnFieldConfirmation = false;
        private BusinessEntityEditModel selectedBSEToPromote;
        /// <summary>
        /// A non-empty list here makes the modal delete dialog render. Closing, Cancel and a
        /// finished delete all null this field and deleteBSE.
        /// </summary>
        private List<BaseEditModel> deleteBSERefrences;
        private string deleteBSE;
        /// <summary>
        /// Matched case-insensitively as a substring of each entity name; the empty default shows
        /// every entity.
        /// </summary>
        private string filter = "";
        /// <summary>
        /// Flipped on every collapse event and on every expand event of the splitter. While false,
        /// the list container is positioned absolutely.
        /// </summary>
        private bool displaySearchBar = false;


        /// <summary>
        /// Nothing but a load error is rendered until Solution is loaded. Every fragment below reads
        /// Solution.Configuration, so rendering earlier would fail.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Solution is null)
            {
                if (!String.IsNullOrEmpty(error))
                {
                    builder.OpenElement(4, "div");
                    builder.AddAttribute(5, "class", "alert alert-danger");
                    builder.AddAttribute(6, "role", "alert");
                    builder.AddContent(7, error);
                    builder.CloseElement();
                }
                return;
            }

            // The loaded solution cascades under the name "Solution" to everything below,
            // including the authorisation view and the editor.
            builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
            builder.AddComponentParameter(1, "Name", "Solution");
            builder.AddComponentParameter(2, "Value", Solution);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderAuthorizeView);
            builder.CloseComponent();
        }

        /// <summary>
        /// Access is role-based, and the role name is the solution configuration's Name. Users
        /// outside that role get the Login component for the same solution name.
        /// </summary>
        private void RenderAuthorizeView(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeView>(0);
            builder.AddComponentParameter(1, "Roles", Solution.Configuration.Name);
            // The authentication-state context is ignored; every authorised user gets the same
            // content fragment.
            builder.AddComponentParameter(2, "Authorized", (RenderFragment<AuthenticationState>)(context => RenderAuthorizedContent));
            builder.AddComponentParameter(3, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => login =>
            {
                login.OpenComponent<Login>(0);
                login.AddComponentParameter(1, "SolutionName", Solution.Configuration.Name);
                login.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void RenderAuthorizedContent(RenderTreeBuilder builder)
        {
            // Only a non-empty error hides the splitter. The delete dialog check below runs in
            // both branches.
            if (error is not null && error.Length > 0)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "alert alert-danger");
                builder.AddAttribute(2, "role", "alert");
                builder.AddContent(3, error);
                builder.CloseElement();
            }
            else
            {
                builder.OpenComponent<SfSplitter>(4);
                builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderSplitterPanes);
                builder.CloseComponent();

                // The confirmation component is always in the tree and shows only through
                // IsVisible. Because the callbacks have this page as receiver, the page re-renders
                // after Continue or OnClose runs.
                builder.OpenComponent<ListColumnFieldConfirmationComponent>(6);
                builder.AddComponentParameter(7, "IsVisible", showListColumnFieldConfirmation);
                builder.AddComponentParameter(8, "BSE", selectedBSEToPromote);
                builder.AddComponentParameter(9, "Continue", EventCallback.Factory.Create<BusinessEntityEditModel>(this, bse => PromoteBSE(bse)));
                builder.AddComponentParameter(10, "OnClose", EventCallback.Factory.Create(this, () => showListColumnFieldConfirmation = false));
                builder.CloseComponent();
            }

            // The dialog exists only while DeleteBSE has found references. Clearing
            // deleteBSERefrences removes it on the next render.
            if (deleteBSERefrences is not null && deleteBSERefrences.Count > 0)
            {
                builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(11);
                builder.AddComponentParameter(12, "IsModal", true);
                builder.AddComponentParameter(13, "Width", "400px");
                builder.AddAttribute(14, "ChildContent", (RenderFragment)RenderDeleteDialog);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// The first pane (250px, collapsible, resizable) holds the list; the second, non-resizable
        /// pane holds the entity editor.
        /// </summary>
        private void RenderSplitterPanes(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SplitterPanes>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(panes =>
            {
                panes.OpenComponent<SplitterEvents>(0);
                // Collapsed and Expanded both flip the same flag, so each splitter event toggles
                // the search-bar layout once.
                panes.AddComponentParameter(1, "Collapsed", EventCallback.Factory.Create<ExpandedEventArgs>(this, () => displaySearchBar = !displaySearchBar));
                panes.AddComponentParameter(2, "Expanded", EventCallback.Factory.Create<ExpandedEventArgs>(this, () => displaySearchBar = !displaySearchBar));
                panes.CloseComponent();

                panes.OpenComponent<SplitterPane>(3);
                panes.AddComponentParameter(4, "Collapsible", true);
                panes.AddComponentParameter(5, "Resizable", true);
                panes.AddComponentParameter(6, "Size", "250px");
                panes.AddAttribute(7, "ChildContent", (RenderFragment)RenderListPane);
                panes.CloseComponent();

                panes.OpenComponent<SplitterPane>(8);
                panes.AddComponentParameter(9, "Resizable", false);
                panes.AddAttribute(10, "ChildContent", (RenderFragment)RenderEntityPane);
                panes.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds three blocks in order: the search box with an optional Clear button, the loading
        /// spinner, and the scrollable entity table.
        /// </summary>
        private void RenderListPane(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "height: 100%;");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "pb-1");
            builder.AddAttribute(4, "style", "width:226px");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-flex");
            builder.AddAttribute(7, "title", "Search BusinessEntities by name");
            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(8);
            builder.AddComponentParameter(9, "Value", filter);
            // The filter is updated on every input event, not only on blur, so the table
            // re-filters as the user types.
            builder.AddComponentParameter(10, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, x => filter = x.Value.ToString()));
            builder.AddComponentParameter(11, "Placeholder", "Search by name");
            builder.AddComponentParameter(12, "CssClass", "m-0");
            builder.CloseComponent();
            // The Clear button exists only while the filter has text. Clicking it resets the
            // filter to empty, which removes the button again.
            if (filter.Length > 0)
            {
                builder.OpenElement(13, "button");
                builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => filter = ""));
                builder.AddAttribute(15, "class", "btn btn-outline-secondary");
                builder.AddAttribute(16, "title", "Clear search field");
                builder.AddContent(17, "Clear");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(18, "div");
            // While BeList is null the spinner block gets margin and is visible; once loaded it is
            // hidden with d-none.
            builder.AddAttribute(19, "class", "d-flex align-items-center justify-content-center position-relative " + (BeList == null ? "mt-2" : "d-none"));
            builder.OpenComponent<Syncfusion.Blazor.Spinner.SfSpinner>(20);
            builder.AddComponentParameter(21, "Label", BeList == null ? "Loading BusinessEntities" : "");
            builder.AddComponentParameter(22, "Visible", BeList == null);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "list-group pr-2 " + (displaySearchBar ? "" : "position-absolute") + " overflow-auto");
            builder.AddAttribute(25, "style", "height: 95%; width:246px;scrollbar-gutter: stable;");
            if (BeList is not null)
            {
                // The controller list is fetched once per render and reused for every row's
                // hasController check.
                var controllers = controllerES.GetControllersList(Solution);

                builder.OpenElement(26, "table");
                builder.AddAttribute(27, "class", "table table-sm table-hover table-valign-center custom-hoverable-table list-page table-borderless");
                builder.OpenElement(28, "tbody");

                // Both sides are lowercased, so filter "ord" keeps "PurchaseOrder" and "ORDER" but
                // drops "Invoice".
                foreach (var bse in BeList.Where(x => x.Name.ToLower().Contains(filter.ToLower())))
                {
                    bool isPromotable = es.IsPromotable(Solution, bse);
                    // An entity with a controller is one whose name equals the business entity
                    // name inside some controller's PelvevanBusinessEntities.
                    bool hasController = controllers.Any(x => x.PelvevanBusinessEntities?.PelvevanBusinessEntity?.Name == bse.Name);
                    // Entities at level "System" get a disabled trash button with no click handler
                    // instead of a working delete button.
                    bool isSystem = bse.Level == "System";

                    builder.OpenElement(29, "tr");
                    // Reference comparison: an equal-named entity from a reloaded list is not
                    // marked active unless SelectedBE was reassigned from that list.
                    builder.AddAttribute(30, "class", bse == SelectedBE ? "active" : "");

                    builder.OpenElement(31, "td");
                    builder.AddAttribute(32, "style", "vertical-align:middle");
                    builder.OpenElement(33, "div");
                    builder.AddAttribute(34, "class", "icon-wrapper");
                    builder.OpenComponent<BSESecurityIndicator>(35);
                    builder.AddComponentParameter(36, "BSE", bse);
                    builder.AddComponentParameter(37, "Link", false);
                    builder.AddComponentParameter(38, "BreadCrumbStyle", false);
                    builder.AddComponentParameter(39, "DirectApplyChange", true);
                    builder.AddComponentParameter(40, "OpenFromList", true);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(41, "td");
                    builder.AddAttribute(42, "style", "vertical-align:middle");
                    // The promote cell exists only for promotable entities. When a controller
                    // already exists, the button keeps its space but is hidden with the invisible
                    // class.
                    if (isPromotable)
                    {
                        builder.OpenElement(43, "div");
                        builder.AddAttribute(44, "class", "icon-wrapper");
                        builder.OpenElement(45, "button");
                        builder.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PromoteBusinessEntity(bse)));
                        builder.AddAttribute(47, "class", "btn m-0 p-0 " + (hasController ? "invisible" : ""));
                        builder.AddAttribute(48, "disabled", !isPromotable);
                        builder.AddAttribute(49, "title", isPromotable ? "Promote BusinessEntity to BusinessController" : "BusinessEntity lacks BusinessEntityList. therefore promote is impossible.");
                        builder.OpenElement(50, "i");
                        builder.AddAttribute(51, "class", "fas fa-angle-double-up " + (isPromotable ? "text-info" : "text-warning"));
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();

                    builder.OpenElement(52, "td");
                    builder.AddAttribute(53, "style", "vertical-align:middle");
                    builder.OpenElement(54, "button");
                    builder.AddAttribute(55, "type", "button");
                    builder.AddAttribute(56, "title", bse.Name);
                    // This id must match the one OnAfterRenderAsync scrolls to. For example,
                    // entity "Customer" gets "business-entity-list-items-customer".
                    builder.AddAttribute(57, "id", "business-entity-list-items-" + bse.Name.ToLower());
                    builder.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectBusinessEntity(bse)));
                    builder.AddAttribute(59, "class", "py-2 list-group-item list-group-item-action " + (bse == SelectedBE ? "active" : "") + " bse-truncate");
                    builder.AddContent(60, bse.Name);
                    builder.CloseElement();
                    builder.CloseElement();

                    // Entities that already have a controller get no delete cell, so their row has
                    // one cell fewer.
                    if (!hasController)
                    {
                        builder.OpenElement(61, "td");
                        builder.AddAttribute(62, "style", "vertical-align:middle");
                        builder.OpenElement(63, "div");
                        builder.AddAttribute(64, "class", "icon-wrapper");
                        if (isSystem)
                        {
                            builder.OpenElement(65, "button");
                            builder.AddAttribute(66, "class", "btn m-0 p-0 disabled-button");
                            builder.AddAttribute(67, "title", bse.Name + " is not removeable because it is System Business Entity");
                            builder.AddMarkupContent(68, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                            builder.CloseElement();
                        }
                        else
                        {
                            builder.OpenElement(69, "button");
                            builder.AddAttribute(70, "class", "btn m-0 p-0");
                            builder.AddAttribute(71, "title", "Delete BaseEntity");
                            builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteBSE(bse)));
                            builder.AddMarkupContent(73, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Cascades the whole list as "BeList" and the selection as "BusinessEntity" to
        /// BusinessEntityComponent, together with the current path and the accordion name as the
        /// selected tab.
        /// </summary>
        private void RenderEntityPane(RenderTreeBuilder builder)
        {
            if (Solution is null)
                return;

            builder.OpenComponent<CascadingValue<List<BusinessEntityEditModel>>>(0);
            builder.AddComponentParameter(1, "Name", "BeList");
            builder.AddComponentParameter(2, "Value", BeList);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(list =>
            {
                list.OpenComponent<CascadingValue<BusinessEntityEditModel>>(0);
                list.AddComponentParameter(1, "Name", "BusinessEntity");
                list.AddComponentParameter(2, "Value", SelectedBE);
                list.AddComponentParameter(3, "ChildContent", (RenderFragment)(entity =>
                {
                    entity.OpenComponent<BusinessEntityComponent>(0);
                    entity.AddComponentParameter(1, "Uri", _uri);
                    // The editor reports a newly added entity with its parent; AddNewBSE places it
                    // right after that parent in the list.
                    entity.AddComponentParameter(2, "OnNewBSEAdded", EventCallback.Factory.Create<Dictionary<string, BusinessEntityEditModel>>(this, AddNewBSE));
                    entity.AddComponentParameter(3, "SelectedTabName", AccordionName);
                    // Keeps a reference to the rendered editor in beComp; it is reassigned on
                    // every render of this pane.
                    entity.AddComponentReferenceCapture(4, value => beComp = (BusinessEntityComponent)value);
                    entity.CloseComponent();
                }));
                list.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The header names the entity and the body lists each referencing BusinessEntityList.
        /// Closing the dialog or pressing Cancel clears both delete fields; Delete runs
        /// DeleteBusinessEntity.
        /// </summary>
        private void RenderDeleteDialog(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Syncfusion.Blazor.Popups.DialogEvents>(0);
            builder.AddComponentParameter(1, "OnClose", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.BeforeCloseEventArgs>(this, () =>
            {
                deleteBSERefrences = null;
                deleteBSE = null;
            }));
            builder.CloseComponent();

            builder.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(2);
            builder.AddAttribute(3, "Header", (RenderFragment)(header =>
            {
                header.OpenElement(0, "div");
                header.AddContent(1, "The ");
                header.OpenElement(2, "strong");
                header.AddContent(3, deleteBSE);
                header.CloseElement();
                header.AddContent(4, " controller will remove");
                header.CloseElement();
            }));
            builder.AddAttribute(4, "Content", (RenderFragment)(content =>
            {
                // Only references that are BusinessEntityListEditModel get a line. Other reference
                // types still open the dialog but are not listed.
                foreach (BaseEditModel reference in deleteBSERefrences)
                {
                    if (reference is BusinessEntityListEditModel bel)
                    {
                        content.OpenElement(0, "div");
                        content.AddContent(1, "The BusinessEntityList ");
                        content.OpenElement(2, "strong");
                        content.AddContent(3, bel.Name);
                        content.CloseElement();
                        content.AddContent(4, " will remove.");
                        content.CloseElement();
                    }
                }
            }));
            builder.AddAttribute(5, "FooterTemplate", (RenderFragment)(footer =>
            {
                footer.OpenElement(0, "div");
                footer.AddAttribute(1, "class", "d-flex justify-content-end");
                footer.OpenElement(2, "div");

                footer.OpenElement(3, "button");
                footer.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
                {
                    deleteBSERefrences = null;
                    deleteBSE = null;
                }));
                footer.AddAttribute(5, "class", "btn btn-outline-dark mr-2");
                footer.AddAttribute(6, "type", "button");
                footer.AddContent(7, "Cancel");
                footer.CloseElement();

                footer.OpenElement(8, "button");
                footer.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteBusinessEntity));
                footer.AddAttribute(10, "class", "btn btn-danger");
                footer.AddAttribute(11, "type", "button");
                footer.AddContent(12, "Delete");
                footer.CloseElement();

                footer.CloseElement();
                footer.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Subscribes five handlers, which Dispose removes. They can be raised outside the render
        /// context, so each re-render goes through InvokeAsync.
        /// </summary>
        protected override void OnInitialized()
        {
            // Builds the first path before any render; SolutionId must be non-null here because
            // UpdateCascadingUri calls ToString on it.
            UpdateCascadingUri();

            appState.BSEPromoted += OnBSEPromoted;
            appState.BSEListUpdated += OnBSEListUpdated;
            appState.OnApplicationReload += OnApplicationReload;
            businessEES.OnBusinessEntityListAffected += OnBusinessEntityListAffected;
            uriUpdate.BSEUriUpdate += OnBSEUriUpdate;

        }
        /// <summary>
        /// Runs on every parameter change, including navigation between the routes above. The
        /// lookups run inside Task.Run, and Solution, BeList and SelectedBE are assigned from that
        /// task.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Resets the previous error so that switching to a valid SolutionId shows content
            // again.
            error = null;
            UpdateCascadingUri();

            await Task.Run(() =>
            {
                Solution = solutionService.GetSolutionById(SolutionId);

                if (Solution is null)
                {
                    // This return leaves only the lambda, so BeList and SelectedBE keep their
                    // earlier values while the error renders.
                    error = "solution not found!";
                    return;
                }

                // Entities are initialised on the solution before the list is read from it.
                es.InitiateEntities(Solution);

                BeList = businessEES.GetList(Solution);

                if (BusinessEntityName is not null)
                {
                    if (BeList is not null)
                    {
                        // Case-insensitive match; "customer" selects "Customer". With no match
                        // SelectedBE becomes null; when BusinessEntityName is null the previous
                        // selection stays.
                        SelectedBE = BeList.FirstOrDefault(x => x.Name.ToLower() == BusinessEntityName.ToLower());
                    }
                }

                // Only "list" in any casing sends true; every other non-empty value sends false,
                // and nothing is sent when AccordionName is empty.
                if (!String.IsNullOrEmpty(AccordionName))
                {
                    if (AccordionName.ToLower() == "quickeditor")
                    {
                        appState.InvokeListAccordionSelected(false);
                    }
                    else if (AccordionName.ToLower() == "copyaction")
                    {
                        appState.InvokeListAccordionSelected(false);
                    }
                    else if (AccordionName.ToLower() == "list")
                    {
                        appState.InvokeListAccordionSelected(true);
                    }
                    else
                    {
                        appState.InvokeListAccordionSelected(false);
                    }
                }
            });
        }

        /// <summary>
        /// Runs only after the first render, when the table rows exist, to scroll the entity named
        /// in the route into view by its row id.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                if (BusinessEntityName is not null)
                {
                    await jsHandler.ScrollIntoView("business-entity-list-items-" + BusinessEntityName.ToLower());
                }
            }
        }
        /// <summary>
        /// Rebuilds _uri by appending route segments in order until the first empty one. For
        /// example, SolutionId "s1", BusinessEntityName "Customer", AccordionName "List" and no
        /// BaseEntityProperty give "/Editor/s1/BusinessEntities/Customer/List"; AccordionName_L2 is
        /// then skipped even when set.
        /// </summary>
        private void UpdateCascadingUri()
        {
            _uri = "";
            baseUri = "/Editor/" + SolutionId.ToString() + "/" + UriInfo.UriEntityType.BusinessEntities.ToString();
            _uri += baseUri;

            if (!String.IsNullOrEmpty(BusinessEntityName))
            {
                _uri += $@"/{BusinessEntityName}";

                if (!String.IsNullOrEmpty(AccordionName))
                {
                    _uri += $@"/{AccordionName}";

                    if (!String.IsNullOrEmpty(BaseEntityProperty))
                    {
                        _uri += $@"/{BaseEntityProperty}";

                        if (!String.IsNullOrEmpty(AccordionName_L2))
                        {
                            _uri += $@"/{AccordionName_L2}";
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Removes the same five handlers OnInitialized added, so the longer-lived services stop
        /// calling into this page, and drops its data references.
        /// </summary>
        void IDisposable.Dispose()
        {
            appState.BSEPromoted -= OnBSEPromoted;
            appState.BSEListUpdated -= OnBSEListUpdated;
            appState.OnApplicationReload -= OnApplicationReload;
            businessEES.OnBusinessEntityListAffected -= OnBusinessEntityListAffected;
            uriUpdate.BSEUriUpdate -= OnBSEUriUpdate;

            Solution = null;
            BeList = null;
            SelectedBE = null;
        }
        /// <summary>
        /// Only re-renders; PromoteBSE has already reloaded BeList before raising this event.
        /// </summary>
        private void OnBSEPromoted()
        {
            InvokeAsync(() => StateHasChanged());
        }
        private void OnBSEListUpdated()
        {
            InvokeAsync(() => StateHasChanged());
        }
        /// <summary>
        /// Reloads the solution but keeps the current BeList and SelectedBE.
        /// </summary>
        private void OnApplicationReload()
        {
            Solution = solutionService.GetSolutionById(SolutionId);
            
            InvokeAsync(() => StateHasChanged());
        }

        /// <summary>
        /// Replaces the list outright with the one the edit service supplies. SelectedBE is not
        /// remapped, so it may no longer be one of the listed instances.
        /// </summary>
        private void OnBusinessEntityListAffected(PelvevanSolution solution, List<BusinessEntityEditModel> newList)
        {
            BeList = newList;
            InvokeAsync(() => StateHasChanged());
        }
        /// <summary>
        /// HandleUriChange always runs; a re-render is requested only when the update asks for one.
        /// </summary>
        private void OnBSEUriUpdate(UriInfo uri)
        {
            HandleUriChange(uri);

            if (uri.StateHasChanged)
            {
                InvokeAsync(() => StateHasChanged());
            }
        }
        /// <summary>
        /// Clicking the already selected entity does nothing. Otherwise it sets the selection and
        /// raises a URI update with push and state-change flags; this page receives that update in
        /// OnBSEUriUpdate. The first layer keeps the current accordion, so deeper segments are
        /// dropped; "copyaction" raises no URI update, and no accordion gives an empty layer list.
        /// </summary>
        private void SelectBusinessEntity(BusinessEntityEditModel be)
        {
            if (SelectedBE == be)
                return;

            SelectedBE = be;

            if (!String.IsNullOrEmpty(AccordionName))
            {
                if (AccordionName.ToLower() == "quickeditor")
                {
                    uriUpdate.InvokeBSEUriUpdate(new UriInfo(pushToStack: true, stateHasChanged: true, UriInfo.UriEntityType.BusinessEntities, SelectedBE.Name, new List<string>() { "QuickEditor" }));
                    appState.InvokeListAccordionSelected(false);
                }
                else if (AccordionName.ToLower() == "copyaction")
                {
                    appState.InvokeListAccordionSelected(false);
                }
                else
                {
                    uriUpdate.InvokeBSEUriUpdate(new UriInfo(pushToStack: true, stateHasChanged: true, UriInfo.UriEntityType.BusinessEntities, SelectedBE.Name, new List<string>() { AccordionName ?? "" }));
                    // This comparison is case-sensitive, so only exactly "List" sends true; "list"
                    // sends false here.
                    if (AccordionName == "List")
                    {
                        appState.InvokeListAccordionSelected(true);
                    }
                    else
                    {
                        appState.InvokeListAccordionSelected(false);
                    }

                }
            }
            else
            {
                uriUpdate.InvokeBSEUriUpdate(new UriInfo(pushToStack: true, stateHasChanged: true, UriInfo.UriEntityType.BusinessEntities, SelectedBE.Name, new List<string>()));
                appState.InvokeListAccordionSelected(false);
            }
        }
        /// <summary>
        /// Asks for confirmation in the browser, then duplicates through the edit service. On
        /// success it reloads BeList; on failure it reports every message in the service's Errors.
        /// </summary>
        private async Task Duplicate(BusinessEntityEditModel bse)
        {
            bool confirm = await jsHandler.Confirm("Do you confirm to duplicate BusinessEntity " + bse.Name);
            if (confirm)
            {
                var success = businessEES.Duplicate(Solution, bse);

                if (success)
                {
                    appState.InvokeSuccessNotification("BusinessEntity " + bse.Name + " is duplicated");
                    BeList = businessEES.GetList(Solution);
                }
                else
                {
                    foreach (Pelvevan.Core.Error errs in businessEES.Errors)
                    {
                        appState.InvokeErrorNotification(errs.Message);
                    }
                }
            }

        }
        /// <summary>
        /// Stores the entity first so the confirmation component can pass it to PromoteBSE. Nothing
        /// happens without a base entity whose Behaviour is "Main". If any of its properties has
        /// ListColumnField "True", it asks for a JavaScript confirmation; otherwise it opens the
        /// confirmation component.
        /// </summary>
        private async Task PromoteBusinessEntity(BusinessEntityEditModel bse)
        {
            selectedBSEToPromote = bse;
            bool isPromotable = es.IsPromotable(Solution, bse);

            var mainBaseEntity = bse.BaseEntity.FirstOrDefault(be => be.Behaviour == "Main");

            if (mainBaseEntity is not null)
            {
                // Matches only the exact string "True"; "true" or a missing List counts as no list
                // column field.
                var hasListColumnField = mainBaseEntity.Property.Any(x => x.List?.ListColumnField  is not null && x.List?.ListColumnField == "True");

                if (hasListColumnField)
                {
                    if (isPromotable)
                    {
                        bool confirm = await jsHandler.Confirm("Do you confirm to promote BusinessEntity " + bse.Name + " to controller");
                        if (confirm)
                        {
                            // Promotion runs on the render thread, so the lists it changes are not
                            // changed while rendering reads them. The refresh comes from
                            // InvokeBSEPromoted, whose handler re-renders through InvokeAsync.
                            PromoteBSE(bse);
                        }
                    }

                }
                else
                { 
                    showListColumnFieldConfirmation = true;
                }
            }

        }

        /// <summary>
        /// Hides the confirmation, then promotes using the entity's own name as the controller
        /// name. On OK it marks the solution pending, reloads BeList and raises BSEPromoted;
        /// otherwise it reports the messages in businessEES.Errors.
        /// </summary>
        private void PromoteBSE(BusinessEntityEditModel bse)
        {
            showListColumnFieldConfirmation = false;
            Pelvevan.Core.PelvevanActionResult res = es.PromoteBusinessEntityToBusinessController(Solution, bse, bse.Name);

            if (res.Result == Pelvevan.Core.PelvevanActionResult.PelvevanActionsResults.OK)
            {
                appState.InvokeSuccessNotification("A business controller is created based on " + bse.Name);
                appState.AddPendingSolution(Solution);
                BeList = businessEES.GetList(Solution);
                appState.InvokeBSEPromoted();
                
            }
            else
            {
                foreach (Pelvevan.Core.Error errs in businessEES.Errors)
                {
                    appState.InvokeErrorNotification(errs.Message);
                }
            }
        }

        /// <summary>
        /// Looks the entity up again in BeList by exact name and stores its references. A non-empty
        /// result renders the dialog; an empty one goes straight to a browser confirmation and
        /// deletion.
        /// </summary>
        private async Task DeleteBSE(BusinessEntityEditModel businessEntity)
        {
            deleteBSE = businessEntity.Name;
            var be = BeList.FirstOrDefault(x => x.Name == deleteBSE);
            if (be is not null)
            {
                deleteBSERefrences = cleanUpService.GetBusinessEntityReferences(Solution, be);

                if (deleteBSERefrences.Count == 0)
                {
                    bool confirm = await jsHandler.Confirm("Do you confirm to delete BusinessEntity " + businessEntity.Name);
                    if (confirm)
                    {
                        DeleteBusinessEntity();
                    }
                }
            }

        }
        /// <summary>
        /// Finds the entity to remove by the stored name, so deleteBSE must still be set when this
        /// runs. The solution is marked pending whether or not removal succeeds.
        /// </summary>
        private void DeleteBusinessEntity()
        {
            var bse = BeList.FirstOrDefault(x => x.Name == deleteBSE);

            Pelvevan.Core.PelvevanActionResult result = cleanUpService.RemoveBusinessEntity(Solution, bse);

            appState.AddPendingSolution(Solution);

            if (result.Errors.Count == 0)
            {
                appState.InvokeSuccessNotification(deleteBSE + " deleted successfully");

                // If the deleted entity was the one shown in the editor, the selection is cleared
                // and the page navigates back to the list root.
                if (SelectedBE != null)
                {
                    if (SelectedBE.Name == deleteBSE)
                    {
                        SelectedBE = null;
                        // The navigation neither forces a full reload nor replaces the history
                        // entry.
                        NavManager.NavigateTo("/Editor/" + Solution.Configuration.ID + "/" + UriInfo.UriEntityType.BusinessEntities, false, false);
                    }
                }
            }
            else
            {
                appState.InvokeErrorNotification("Delete Failed! " + result.MainMessage);
            }

            // Clearing both fields here closes the dialog whichever way the delete ended.
            deleteBSERefrences = null;
            deleteBSE = null;

        }
        /// <summary>
        /// Clears all four route parameters, then refills them from the URI. The entity name is set
        /// only for BusinessEntities URIs once BeList is loaded, and the selection changes only
        /// when StateHasChanged is set. Layers map in order to accordion, property and second-level
        /// accordion; for example {"List", "Name"} gives AccordionName "List", BaseEntityProperty
        /// "Name" and no AccordionName_L2.
        /// </summary>
        private void HandleUriChange(UriInfo uri)
        {
            BusinessEntityName = null;
            AccordionName = null;
            BaseEntityProperty = null;
            AccordionName_L2 = null;

            if (uri.EntityType == UriInfo.UriEntityType.BusinessEntities)
            {
                if (BeList is not null)
                {
                    if (uri.StateHasChanged)
                    {
                        SelectedBE = BeList.FirstOrDefault(x => x.Name.ToLower() == uri.EntityName.ToLower());
                    }

                    BusinessEntityName = uri.EntityName;
                }

            }


            if (uri.Layers.Count > 0)
            {
                AccordionName = uri.Layers.FirstOrDefault();

                if (uri.Layers.Count > 1)
                {
                    var bep = uri.Layers[1];
                    BaseEntityProperty = bep;

                    if (uri.Layers.Count > 2)
                    {
                        var bep_l2 = uri.Layers[2];
                        AccordionName_L2 = bep_l2;
                    }
                }

            }

            UpdateCascadingUri();

            // The browser URL update is started but not awaited, so this method returns before the
            // address bar changes.
            Task.Run(async () =>
            {
                await jsHandler.UpdateUrl("/Editor/" + SolutionId.ToString() + "/" + uri.UriPath, uri.PushToStack);
            });

        }

        /// <summary>
        /// Expects the keys "parent" and "new" and inserts the new entity right after its parent. A
        /// parent not found in BeList gives IndexOf -1, so the entity goes to the top. The page
        /// re-renders afterwards because the callback's receiver is this page.
        /// </summary>
        private void AddNewBSE(Dictionary<string, BusinessEntityEditModel> result)
        {
            var parent = result["parent"];

            var index = BeList.IndexOf(parent);

            BeList.Insert(index + 1, result["new"]);
        }

    }
}
