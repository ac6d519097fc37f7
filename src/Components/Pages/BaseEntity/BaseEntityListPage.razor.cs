/*
 * Renders a routed editor page that lists a solution's base entities in a searchable left pane and
 * shows the selected one in a right pane, building its markup in code with RenderTreeBuilder.
 * OnParametersSetAsync loads the solution by SolutionId, prepares its entities and fetches the
 * list on a background thread, then picks the selection by case-insensitive name from the route.
 * Selecting an entity goes through PreserveTab, which hands a UriInfo to the shared IAppUriUpdate
 * service. The page listens on that service's BaseEntityUriUpdate event, copies the URI parts into
 * its route fields, rebuilds _uri and pushes it to the browser through jsHandler. Event
 * subscriptions to the app state and URI services are tracked so replaced instances are swapped
 * and all are released on Dispose. Promote and delete actions call editor and clean-up services
 * and report the outcome through app-state notifications.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Core;
using Pelvevan.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Blazored.Toast.Services;
using Pelvevan.Blazor.Editor.Components.Shared;
using Microsoft.AspNetCore.Components.Authorization;
using Pelvevan.Blazor.Components.User;
using Pluralize.NET;
using Microsoft.AspNetCore.Components.Routing;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Layouts;
using Syncfusion.Blazor.Spinner;

namespace Pelvevan.Blazor.Editor.Components.Pages.BaseEntity
{
    /// <summary>
    /// The five routes add one optional trailing segment each, so any segment absent from the URL
    /// leaves its matching parameter null.
    /// </summary>
    [Route("/Editor/{SolutionId}/BaseEntities")]
    [Route("/Editor/{SolutionId}/BaseEntities/{BaseEntityName}")]
    [Route("/Editor/{SolutionId}/BaseEntities/{BaseEntityName}/{AccordionName}")]
    [Route("/Editor/{SolutionId}/BaseEntities/{BaseEntityName}/{AccordionName}/{PropertyName}")]
    [Route("/Editor/{SolutionId}/BaseEntities/{BaseEntityName}/{AccordionName}/{PropertyName}/{AccordionName_L2}")]
    [Layout(typeof(EditorMainLayout))]
    public class BaseEntityListPage : PelvevanSolutionComponentBase, IDisposable
    {
        #region Services 

        [Inject] private ICleanUpService cleanUpService { get; set; }
        [Inject] private NavigationManager NavManager { get; set; }
        [Inject] private IEditorService ES { get; set; }
        [Inject] private IPelvevanJsHandler jsHandler { get; set; }
        [Inject] private IUserService userService { get; set; }
        [Inject] private IPluralize pluralize { get; set; }
        [Inject] private IBusinessEntityEditService businessEES { get; set; }
        [Inject] private IBaseEntityEditService baseEES { get; set; }
        [Inject] private IAppUriUpdate uriUpdate { get; set; }
        /// <summary>
        /// Supplies the promote and reload events this page listens to, plus success and error
        /// notifications and pending-solution tracking.
        /// </summary>
        [Inject] private IEditorAppState appState { get; set; }
        [Inject] private IControllerService controllerService { get; set; }
        [Inject] private ISolutionService solutionService { get; set; }

        #endregion

        #region Parameters
        /// <summary>
        /// Besides routing, HandleUriChange overwrites these parameters when a URI update arrives,
        /// so they reflect the latest in-page navigation as well as the route.
        /// </summary>
        [Parameter]
        public string SolutionId { get; set; }
        [Parameter]
        public string BaseEntityName { get; set; }        
        [Parameter]
        public string AccordionName { get; set; }        
        [Parameter]
        public string PropertyName { get; set; }        
        [Parameter]
        public string AccordionName_L2 { get; set; }

        /// <summary>
        /// Stays null until the first load in OnParametersSetAsync finishes; the list renderer
        /// treats null as still loading, showing the spinner and skipping the table.
        /// </summary>
        public List<BaseEntityEditModel> BaseEntityEditModelList { get; set; }
        #endregion

        #region Variables

        private string error;
        /// <summary>
        /// Starts empty, and an empty string is contained in every name, so the whole list shows
        /// until the user types.
        /// </summary>
        private string filter = "";
        /// <summary>
        /// Rows are marked active by reference comparison with this field, so it has to be an
        /// instance taken from BaseEntityEditModelList.
        /// </summary>
        public BaseEntityEditModel SelectedBaseEntity;
        private string baseUri;
        /// <summary>
        /// Full editor path built by UpdateCascadingUri; it is passed to BaseEntityComponent and
        /// written to the browser address by HandleUriChange.
        /// </summary>
        private string _uri;
        /// <summary>
        /// Flipped on every collapse and every expand event, starting false; while true the list
        /// container loses its position-absolute class.
        /// </summary>
        private bool displaySearchBar = false;

        #endregion

        #region Layout
        /// <summary>
        /// The solution cascades under the name "Solution", and access is limited to users in the
        /// role named after the solution's configuration; everyone else gets the Login component
        /// for that solution.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<PelvevanSolution>>(0);
            builder.AddAttribute(1, "Name", "Solution");
            builder.AddAttribute(2, "Value", Solution);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(solutionBuilder =>
            {
                solutionBuilder.OpenComponent<AuthorizeView>(4);
                solutionBuilder.AddAttribute(5, "Roles", Solution?.Configuration.Name);
                // The authentication state is ignored, so every authorized user sees the same
                // content.
                solutionBuilder.AddAttribute(6, "Authorized", (RenderFragment<AuthenticationState>)(context => RenderAuthorized));
                solutionBuilder.AddAttribute(7, "NotAuthorized", (RenderFragment<AuthenticationState>)(context => loginBuilder =>
                {
                    loginBuilder.OpenComponent<Login>(8);
                    loginBuilder.AddAttribute(9, "SolutionName", Solution?.Configuration.Name);
                    loginBuilder.CloseComponent();
                }));
                solutionBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// A non-empty error replaces the whole editor; otherwise a splitter shows a collapsible,
        /// fixed 250px list pane beside the editor pane.
        /// </summary>
        private void RenderAuthorized(RenderTreeBuilder builder)
        {
            if (error != null && error.Length > 0)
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
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(splitterBuilder =>
                {
                    splitterBuilder.OpenComponent<SplitterPanes>(6);
                    splitterBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(panesBuilder =>
                    {
                        panesBuilder.OpenComponent<SplitterEvents>(8);
                        // Collapse and expand both just flip the flag, so it stays in step with
                        // the pane only because each event follows the opposite one.
                        panesBuilder.AddAttribute(9, "Collapsed", EventCallback.Factory.Create<ExpandedEventArgs>(this, () => displaySearchBar = !displaySearchBar));
                        panesBuilder.AddAttribute(10, "Expanded", EventCallback.Factory.Create<ExpandedEventArgs>(this, () => displaySearchBar = !displaySearchBar));
                        panesBuilder.CloseComponent();

                        panesBuilder.OpenComponent<SplitterPane>(11);
                        panesBuilder.AddAttribute(12, "Collapsible", true);
                        panesBuilder.AddAttribute(13, "Resizable", false);
                        panesBuilder.AddAttribute(14, "Size", "250px");
                        panesBuilder.AddAttribute(15, "ChildContent", (RenderFragment)RenderBaseEntityList);
                        panesBuilder.CloseComponent();

                        panesBuilder.OpenComponent<SplitterPane>(16);
                        panesBuilder.AddAttribute(17, "Resizable", false);
                        panesBuilder.AddAttribute(18, "ChildContent", (RenderFragment)RenderSelectedBaseEntity);
                        panesBuilder.CloseComponent();
                    }));
                    splitterBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Draws the search box, a spinner while the list is null, and then one table row per
        /// entity matching the filter.
        /// </summary>
        private void RenderBaseEntityList(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "height: 100%;");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex pb-1");
            builder.AddAttribute(4, "style", "width:233px;");
            builder.AddAttribute(5, "title", "Search BaseEntities by name");
            builder.OpenComponent<SfTextBox>(6);
            // Runs on every keystroke, so the list filters as the user types rather than on blur.
            builder.AddAttribute(7, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, x => filter = x.Value.ToString()));
            builder.AddAttribute(8, "Value", filter);
            builder.AddAttribute(9, "Placeholder", "Search by name");
            builder.AddAttribute(10, "CssClass", "m-0");
            builder.CloseComponent();
            // The Clear button only appears while there is text to clear, and clicking it resets
            // the filter to empty, which shows all rows again.
            if (filter.Length > 0)
            {
                builder.OpenElement(11, "button");
                builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => filter = ""));
                builder.AddAttribute(13, "class", "btn btn-outline-secondary");
                builder.AddAttribute(14, "title", "Clear search field");
                builder.AddContent(15, "Clear");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(16, "div");
            // Once the list is loaded, d-none hides the spinner's container instead of removing it
            // from the tree.
            builder.AddAttribute(17, "class", "d-flex align-items-center justify-content-center position-relative " + (BaseEntityEditModelList == null ? "mt-2" : "d-none"));
            builder.OpenComponent<SfSpinner>(18);
            builder.AddAttribute(19, "Label", BaseEntityEditModelList == null ? "Loading BaseEntities" : "");
            builder.AddAttribute(20, "Type", SpinnerType.Bootstrap4);
            builder.AddAttribute(21, "CssClass", "position-relative");
            builder.AddAttribute(22, "Visible", BaseEntityEditModelList == null);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "list-group " + (displaySearchBar ? "" : "position-absolute") + " overflow-auto");
            builder.AddAttribute(25, "style", "height: 95%; width:250px; scrollbar-gutter: stable;");
            if (BaseEntityEditModelList != null)
            {
                builder.OpenElement(26, "table");
                builder.AddAttribute(27, "class", "table table-sm table-hover table-valign-center custom-hoverable-table list-page table-borderless");
                builder.OpenElement(28, "tbody");
                // Sorted by name first, then filtered by a case-insensitive substring match; for
                // example, filter "ORD" keeps "Order" and "PurchaseOrder" but drops "Customer".
                foreach (BaseEntityEditModel baseEntity in BaseEntityEditModelList.OrderBy(be => be.Name).Where(x => x.Name.ToLower().Contains(filter.ToLower())))
                {
                    // Both checks run for every row on every render; a row whose entity already
                    // has a business entity gets neither a promote nor a delete button.
                    bool hasBusinessEntity = CheckIfHasBusinessEntity(baseEntity);
                    bool isPromotable = ES.IsPromotable(Solution, baseEntity);
                    // Only the exact text "System" marks an entity as non-removable.
                    bool isSystem = baseEntity.Level == "System";

                    builder.OpenElement(29, "tr");
                    builder.AddAttribute(30, "class", baseEntity == SelectedBaseEntity ? "active" : "");

                    builder.OpenElement(31, "td");
                    if (!hasBusinessEntity)
                    {
                        builder.OpenElement(32, "button");
                        builder.AddAttribute(33, "type", "button");
                        builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PromoteBaseEntity(baseEntity)));
                        builder.AddAttribute(35, "class", "btn");
                        // The promote button still renders for entities that cannot be promoted,
                        // but disabled and with a warning colour and a title giving the reason.
                        builder.AddAttribute(36, "disabled", !isPromotable);
                        builder.AddAttribute(37, "title", isPromotable ? "Promote BaseEntity to BusinessEntity" : "This BaseEntity cannot be promoted since it doesn't have a PrimaryKey.");
                        builder.OpenElement(38, "i");
                        builder.AddAttribute(39, "class", "fas fa-angle-double-up " + (isPromotable ? "text-info" : "text-warning"));
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();

                    builder.OpenElement(40, "td");
                    builder.OpenElement(41, "button");
                    builder.AddAttribute(42, "type", "button");
                    builder.AddAttribute(43, "title", baseEntity.Name);
                    // Stops the click from bubbling to enclosing elements, so only the selection
                    // handler reacts.
                    builder.AddEventStopPropagationAttribute(44, "onclick", true);
                    builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectBaseEntity(baseEntity)));
                    // WiderRow walks the whole list for each row, and picks the wider truncation
                    // class only when no row carries action buttons.
                    builder.AddAttribute(46, "class", "py-2 list-group-item list-group-item-action " + (baseEntity == SelectedBaseEntity ? "active" : "") + " " + (WiderRow() ? "truncate-wider-width" : "truncate"));
                    builder.AddContent(47, baseEntity.Name);
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(48, "td");
                    if (!hasBusinessEntity)
                    {
                        // System entities show a trash icon on a button with no click handler, so
                        // nothing happens when it is clicked.
                        if (isSystem)
                        {
                            builder.OpenElement(49, "button");
                            builder.AddAttribute(50, "type", "button");
                            builder.AddAttribute(51, "class", "btn disabled-button");
                            builder.AddAttribute(52, "title", baseEntity.Name + " is not removeable because it is System Base Entity");
                            builder.AddMarkupContent(53, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                            builder.CloseElement();
                        }
                        else
                        {
                            builder.OpenElement(54, "button");
                            builder.AddAttribute(55, "type", "button");
                            builder.AddAttribute(56, "class", "btn ");
                            builder.AddAttribute(57, "title", "Delete BaseEntity");
                            builder.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteBaseEntity(baseEntity)));
                            builder.AddMarkupContent(59, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                            builder.CloseElement();
                        }
                    }
                    builder.CloseElement();

                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Cascades the selection, which may be null, under the name "BaseEntityModel", and stores
        /// the rendered component in beComp so SelectBaseEntity can clear its property selection.
        /// </summary>
        private void RenderSelectedBaseEntity(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<BaseEntityEditModel>>(0);
            builder.AddAttribute(1, "Name", "BaseEntityModel");
            builder.AddAttribute(2, "Value", SelectedBaseEntity);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(componentBuilder =>
            {
                componentBuilder.OpenComponent<BaseEntityComponent>(4);
                componentBuilder.AddAttribute(5, "Uri", _uri);
                componentBuilder.AddComponentReferenceCapture(6, value => beComp = (BaseEntityComponent)value);
                componentBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        #endregion

        #region Solution List Initial Setup
        /// <summary>
        /// Builds the URI and subscribes before the first OnParametersSetAsync runs; both steps are
        /// repeated there as well.
        /// </summary>
        protected override void OnInitialized()
        {
            UpdateCascadingUri();
            SubscribeToEvents();
            
        }

        private IEditorAppState subscribedAppState;
        private IAppUriUpdate subscribedUriUpdate;

        /// <summary>
        /// Compares the stored instance with the currently injected one and detaches from the old
        /// one before attaching, so the repeated calls from OnInitialized and every
        /// OnParametersSetAsync never add the same handler twice.
        /// </summary>
        private void SubscribeToEvents()
        {
            if (subscribedAppState != appState)
            {
                if (subscribedAppState != null)
                {
                    subscribedAppState.BEPromoted -= OnBaseEntityPromoted;
                    subscribedAppState.OnApplicationReload -= OnApplicationReload;
                }
                subscribedAppState = appState;
                subscribedAppState.BEPromoted += OnBaseEntityPromoted;
                subscribedAppState.OnApplicationReload += OnApplicationReload;
            }

            if (subscribedUriUpdate != uriUpdate)
            {
                if (subscribedUriUpdate != null)
                {
                    subscribedUriUpdate.BaseEntityUriUpdate -= OnBaseEntityUriUpdate;
                }
                subscribedUriUpdate = uriUpdate;
                subscribedUriUpdate.BaseEntityUriUpdate += OnBaseEntityUriUpdate;
            }
        }

        /// <summary>
        /// Events can be raised outside the renderer's context, so the re-render is dispatched
        /// through InvokeAsync.
        /// </summary>
        private void OnBaseEntityPromoted()
        {
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// The URI change is always applied, but the page only re-renders when the update's
        /// StateHasChanged flag is set.
        /// </summary>
        private void OnBaseEntityUriUpdate(UriInfo uri)
        {
            HandleUriChange(uri);
            if (uri.StateHasChanged)
            {
                InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// Only the solution is fetched again; BaseEntityEditModelList and the selection are left
        /// as they were until parameters are set again.
        /// </summary>
        private void OnApplicationReload()
        {
            Solution = solutionService.GetSolutionById(SolutionId);
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Each deeper segment is appended only when every shallower one is present. For example,
        /// SolutionId "abc", BaseEntityName "Order" and AccordionName "Props" give
        /// "/Editor/abc/BaseEntities/Order/Props", and a PropertyName would be dropped if
        /// AccordionName were empty.
        /// </summary>
        private void UpdateCascadingUri()
        {
            _uri = "";
            // Converting the enum member to text yields "BaseEntities", the same literal the
            // routes use.
            baseUri = $"/Editor/{SolutionId.ToString()}/{(UriInfo.UriEntityType.BaseEntities).ToString()}";
            _uri += baseUri;
            if (!string.IsNullOrEmpty(BaseEntityName))
            {
                _uri = _uri + "/" + BaseEntityName;

                if (!string.IsNullOrEmpty(AccordionName))
                {
                    _uri = _uri + "/" + AccordionName;

                    if (!string.IsNullOrEmpty(PropertyName))
                    {
                        _uri = _uri + "/" + PropertyName;

                        if (!string.IsNullOrEmpty(AccordionName_L2))
                        {
                            _uri = _uri + "/" + AccordionName_L2;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resets the error and reloads the solution each time parameters change; if it is missing,
        /// the method returns before loading, leaving the previous list in place. The loading work
        /// runs on the thread pool and is awaited, so the list is assigned before the render that
        /// follows. For example, BaseEntityName "order" selects "Order"; a name with no match sets
        /// the selection to null, while a null name leaves the previous selection unchanged.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            UpdateCascadingUri();
            error = null;
            Solution = solutionService.GetSolutionById(SolutionId);
            SubscribeToEvents();
            if (Solution == null) { error = "solution not found!"; return; }
            await Task.Run(() =>
            {
                ES.InitiateEntities(Solution);
                BaseEntityEditModelList = baseEES.GetBaseEntityList(Solution);
                if (BaseEntityName != null) 
                {
                    SelectedBaseEntity = BaseEntityEditModelList.FirstOrDefault(x => x.Name.ToLower() == BaseEntityName.ToLower());
                }
            });
        }
        #endregion

        /// <summary>
        /// Only on the first render, scrolls to the element whose id is "base-entity-list-items-"
        /// followed by the lowercased route name.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                if (BaseEntityName != null) 
                {
                    await jsHandler.ScrollIntoView("base-entity-list-items-" + BaseEntityName.ToLower());
                }

            }
        }

        #region Handle Uri

        /// <summary>
        /// The selection changes only for BaseEntity URIs once the list is loaded, and layers fill
        /// AccordionName, PropertyName and AccordionName_L2 in that order. Missing layers leave
        /// earlier values in place: Layers ["Props"] sets AccordionName to "Props" but keeps any
        /// earlier PropertyName, which UpdateCascadingUri then appends as well.
        /// </summary>
        private void HandleUriChange(UriInfo uri)
        {
            if (uri.EntityType == UriInfo.UriEntityType.BaseEntity && BaseEntityEditModelList != null)
            {
                SelectedBaseEntity = BaseEntityEditModelList.FirstOrDefault(x => x.Name.ToLower() == uri.EntityName.ToLower());
                BaseEntityName = uri.EntityName;
            }
            if(uri.Layers.Count > 0)
            {
                AccordionName = uri.Layers[0];
            }
            if (uri.Layers.Count > 1)
            {
                PropertyName = uri.Layers[1];
                if (uri.Layers.Count > 2)
                {
                    AccordionName_L2 = uri.Layers[2];
                }
            }            

            UpdateCascadingUri();
            // Started without awaiting, so the handler returns before the browser address changes;
            // PushToStack is passed through from the update.
            _ = Task.Run(async () =>
            {
                await jsHandler.UpdateUrl(_uri, uri.PushToStack);
            });
        }

        /// <summary>
        /// Detaches from both services and nulls the tracked instances and data so the page no
        /// longer reacts to events after disposal.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (subscribedAppState != null)
            {
                subscribedAppState.BEPromoted -= OnBaseEntityPromoted;
                subscribedAppState.OnApplicationReload -= OnApplicationReload;
                subscribedAppState = null;
            }

            if (subscribedUriUpdate != null)
            {
                subscribedUriUpdate.BaseEntityUriUpdate -= OnBaseEntityUriUpdate;
                subscribedUriUpdate = null;
            }

            Solution = null;
            BaseEntityEditModelList = null;
            SelectedBaseEntity = null;
        }
        #endregion

        #region Left List Controll (HTML)
        /// <summary>
        /// Thin wrapper over the edit service, called once per row and again from WiderRow for
        /// every entity on each render.
        /// </summary>
        private bool CheckIfHasBusinessEntity(BaseEntityEditModel baseEntity)
        {
            return baseEES.HasBusinessEntity(baseEntity, Solution);
        }

        private bool BaseEntityIsPromotable(BaseEntityEditModel baseEntity) 
        {
            return baseEES.IsPromotable(baseEntity, Solution);
        }
        #endregion

        /// <summary>
        /// Reassigned through the reference capture each time the editor pane renders.
        /// </summary>
        private BaseEntityComponent beComp;

        private void SelectBaseEntity(BaseEntityEditModel beem)
        {
            // deselect property only if current selected be is not null and the new BaseEntity selected is not the current selected BaseEntity
            if (SelectedBaseEntity != null && beem != SelectedBaseEntity)
            {
                // Clearing the second-level accordion and the property selection happens only when
                // switching from one entity to a different one.
                AccordionName_L2 = "";
                beComp.DeSelectProperty();
                SelectedBaseEntity = beem;
                PreserveTab();
            }
            else 
            {
                SelectedBaseEntity = beem;
                PreserveTab();
            }
        }

        /// <summary>
        /// Carries over only the open first-level accordion, so switching entities keeps the same
        /// section open. For example, with AccordionName "Props", selecting "Customer" sends entity
        /// "Customer" with Layers ["Props"].
        /// </summary>
        private void PreserveTab()
        {
            // preserve tab continue
            UriInfo uri = new UriInfo(true, 
                                      false, 
                                      UriInfo.UriEntityType.BaseEntity, 
                                      SelectedBaseEntity.Name, new List<string> { });
            if (!string.IsNullOrEmpty(AccordionName))
            {
                uri.Layers.Add(AccordionName);
            }
            uriUpdate.InvokeBaseEntityUriUpdate(uri);
        }

        #region Promote & Create Approach
        /// <summary>
        /// On success it shows a notification and marks the solution as pending. On failure it
        /// raises one identical error notification for each entry in the edit service's Errors, so
        /// an empty Errors list shows nothing.
        /// </summary>
        private void PromoteBaseEntity(BaseEntityEditModel baseEntity)
        {
            PelvevanActionResult result = ES.PromoteBaseToBusinessEntity(Solution, baseEntity, baseEntity.Name);
            if (result.Result == PelvevanActionResult.PelvevanActionsResults.Success)
            {
                appState.InvokeSuccessNotification($"{baseEntity.Name} is promoted to BusinessEntity");
                appState.AddPendingSolution(Solution);
            }
            else
            {
                foreach (var error in baseEES.Errors)
                {
                    appState.InvokeErrorNotification($"{baseEntity.Name} could not be promoted to BusinessEntity");
                }
            }
        }

        /// <summary>
        /// On success the list is reloaded from the service and the selection is cleared if it was
        /// the removed entity, compared by reference; on failure only a generic error notification
        /// is shown.
        /// </summary>
        private void DeleteBaseEntity(BaseEntityEditModel baseEntity)
        {
            PelvevanActionResult result = cleanUpService.RemoveBaseEntity(Solution, baseEntity);
            if (result.Result == PelvevanActionResult.PelvevanActionsResults.Success)
            {
                BaseEntityEditModelList = baseEES.GetBaseEntityList(Solution);
                if (baseEntity == SelectedBaseEntity)
                {
                    SelectedBaseEntity = null;
                }
                appState.InvokeSuccessNotification($"{baseEntity.Name} is deleted successfully");
            }
            else
            {
                appState.InvokeErrorNotification("Delete Failed!");
            }
        }

        #endregion

        /// <summary>
        /// Only sets the field; _uri is not rebuilt until UpdateCascadingUri runs again.
        /// </summary>
        private void UpdateAccordion(string value)
        {
            AccordionName = value;
        }

        /// <summary>
        /// Like UpdateAccordion, it changes only the field and leaves _uri untouched.
        /// </summary>
        private void UpdateProperty(string value)
        {
            PropertyName = value;
        }

        /// <summary>
        /// Returns true only when every entity already has a business entity, so no row shows
        /// action buttons; an empty list also gives true. For example, three entities with one
        /// lacking a business entity give false at that entity.
        /// </summary>
        private bool WiderRow() 
        {
            foreach (BaseEntityEditModel be in BaseEntityEditModelList) 
            {
                bool hasBusinessEntity = CheckIfHasBusinessEntity(be);

                if (!hasBusinessEntity) {
                    return false;
                }
            
            }
            return true;
        }
    }
}
