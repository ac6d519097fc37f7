namespace Pelvevan.Blazor.Editor.Components.Pages
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Web;
    using Pelvevan.Blazor.ExtendedServices;
    using Pelvevan.Blazor.Users;
    using Pelvevan.Blazor.Editor.Components.Solution.Controllers.SubControllerComponents;
    using Pelvevan.Blazor.Editor.Components.Shared;
    using Pelvevan.Blazor.Editor.Data;
    using Pelvevan.Blazor.Editor.Services;
    using Pelvevan.Core;
    using Pelvevan.Models.EditModel;
    using Pelvevan.Models.EditModel.BusinessEnitytList;
    using Pelvevan.Models.EditModel.Controller;
    using Pelvevan.Models.EditModel.PelvevanBusinessEntity;
    using Pelvevan.Services;
    using Pelvevan.Services.EditorServices;

    [Layout(typeof(EditorMainLayout))]
    [Route("/Editor/{SolutionId}/BusinessControllers")]
    [Route("/Editor/{SolutionId}/BusinessControllers/{ControllerName}")]
    [Route("/Editor/{SolutionId}/BusinessControllers/{ControllerName}/{SelectedTab}")]
    [Route("/Editor/{SolutionId}/BusinessControllers/{ControllerName}/{SelectedTab}/{ItemName}")]
    public partial class ControllerListPage : PelvevanSolutionComponentBase, IDisposable
    {
        [Inject]
        private NavigationManager navManager { get; set; }

        [Inject]
        private IEditorService es { get; set; }

        [Inject]
        private ICleanUpService cleanUpService { get; set; }

        [Inject]
        private IAppUriUpdate uriUpdate { get; set; }

        [Inject]
        private IEditorAppState appState { get; set; }

        [Inject]
        private IPelvevanJsHandler jsHandler { get; set; }

        [Inject]
        private IBusinessEntityEditService businessEntityEs { get; set; }

        [Inject]
        private IPelvevanControllerEditService controllerEs { get; set; }

        [Inject]
        private ISolutionService solutionService { get; set; }

        [Inject]
        private IUserService userService { get; set; }

        private bool eventHandlersSubscribed;

        private string error;

        [Parameter]
        public string SolutionId { get; set; }

        [Parameter]
        public string ControllerName { get; set; }

        [Parameter]
        public string SelectedTab { get; set; }

        [Parameter]
        public string ItemName { get; set; }

        public BusinessControllerEditModel SBC;

        public List<BusinessControllerEditModel> SBCList { get; set; }

        public List<string> SBCStringList { get; set; }

        private string baseUri;
        private string _uri;

        private List<BaseEditModel> deleteSBCRefrences;
        private string deleteSBC;

        private string filter = "";

        private bool displaySearchBar = false;

        protected override void OnInitialized()
        {
            //subscribe to app events only once
            this.UpdateCascadingUri();

            if (!string.IsNullOrEmpty(this.ControllerName))
            {
                this.uriUpdate.InvokeControllerUriUpdate(new UriInfo(false, true, UriInfo.UriEntityType.BusinessControllers, this.ControllerName, []));
            }

            this.SubscribeToEventHandlers();
        }

        /// <summary>
        /// Creates the base uri that will be passed by parameter with cascadingparameter to add the next components
        /// </summary>
        private void UpdateCascadingUri()
        {
            this._uri = "";

            // For solution "abc" this gives "/Editor/abc/BusinessControllers".
            this.baseUri = $"/Editor/{this.SolutionId.ToString()}/{UriInfo.UriEntityType.BusinessControllers}";

            this._uri += this.baseUri;

            if (!string.IsNullOrEmpty(this.ControllerName))
            {
                // Segments are nested: a tab is appended only after a controller, and an item only
                // after a tab. For example,
                // "/Editor/abc/BusinessControllers/Orders/LinkedLists/Items".
                this._uri += "/" + this.ControllerName;

                if (!string.IsNullOrEmpty(this.SelectedTab))
                {
                    this._uri += "/" + this.SelectedTab;
                    if (!string.IsNullOrEmpty(this.ItemName))
                    {
                        this._uri += "/" + this.ItemName;
                    }
                }
            }
        }

        /// <summary>
        /// steps to run when the page parameters are set
        /// </summary>
        /// <returns>Task</returns>
        protected override async Task OnParametersSetAsync()
        {
            this.error = null;
            // The URI is rebuilt here only when a controller is named. The bare list URI comes
            // from OnInitialized.
            if (this.ControllerName != string.Empty && this.ControllerName != null)
            {
                this.UpdateCascadingUri();
            }

            await Task.Run(() =>
            {
                this.Solution = this.solutionService.GetSolutionById(this.SolutionId);

                if (this.Solution == null)
                {
                    this.error = "solution not found!";
                }

                this.es.InitiateEntities(this.Solution);

                this.SBCList = this.controllerEs.GetControllersList(this.Solution);

                if (this.SBCList != null)
                {
                    if (this.SBCStringList == null)
                    {
                        this.SBCStringList = [];
                    }

                    this.SBCStringList.Clear();

                    // all sbc model names ready for the service controller to add to refrences for the RequestModels
                    foreach (var sbc in this.SBCList)
                    {
                        // Each controller adds its name plus "Model", for example "Orders" gives
                        // "OrdersModel". The list is cleared first, so repeated parameter sets
                        // never duplicate entries.
                        this.SBCStringList.Add(sbc.Name + "Model");
                    }

                    // "DataTable" goes in after the loop at index 0, so it is always first and
                    // followed by one name per controller.
                    this.SBCStringList.Insert(0, "DataTable");
                }

                if (this.ControllerName != null)
                {
                    // Case-insensitive lookup. SBC is null when no controller has that name.
                    this.SBC = this.SBCList.FirstOrDefault(x => x.Name.ToLower() == this.ControllerName.ToLower());
                }
            });
        }
        #region Event handlers

        private void SubscribeToEventHandlers()
        {
            // The flag stops a second subscription to the shared app-state events. Dispose clears
            // it after unsubscribing.
            if (!this.eventHandlersSubscribed)
            {
                this.appState.SBCMethodUpdated += this.OnSbcMethodUpdated;
                this.appState.SBCListUpdated += this.OnSbcListUpdated;
                this.appState.OnApplicationReload += this.OnApplicationReload;
                this.uriUpdate.ControllerUriUpdate += this.OnControllerUriUpdate;
                this.eventHandlersSubscribed = true;
            }
        }

        /// <summary>
        /// SbcMethodUpdated event - to update the page elements
        /// </summary>
        private void OnSbcMethodUpdated()
        {
            // The event can arrive outside the renderer's context, so re-rendering is marshalled
            // through InvokeAsync.
            _ = this.InvokeAsync(this.StateHasChanged);
        }

        /// <summary>
        /// SbcListUpdate event - to update the page elements
        /// </summary>
        private void OnSbcListUpdated()
        {
            _ = this.InvokeAsync(this.StateHasChanged);
        }

        /// <summary>
        /// Reload the page elements after the reload command in the app
        /// </summary>
        private void OnApplicationReload()
        {
            this.Solution = this.solutionService.GetSolutionById(this.SolutionId);
            _ = this.InvokeAsync(this.StateHasChanged);
        }

        /// <summary>
        /// handles the event of uri change and update the page elements accordingly
        /// </summary>
        /// <param name="uri">the current uri</param>
        private void OnControllerUriUpdate(UriInfo uri)
        {
            this.HandleUriChange(uri);

            // Re-renders only when the sender asked for it.
            if (uri.StateHasChanged)
            {
                _ = this.InvokeAsync(this.StateHasChanged);
            }
        }
        #endregion

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                if(this.ControllerName != null)
                {
                    // The id must match the list button id in the markup: "sbc-list-items-" plus
                    // the lower-cased name.
                    await this.jsHandler.ScrollIntoView($"sbc-list-items-" + this.ControllerName.ToLower());
                }
            }
        }

        /// <summary>
        /// handles the event of a click on the controller list items
        /// </summary>
        /// <param name="sbc">the controller that was selected</param>
        private void SelectController(BusinessControllerEditModel sbc)
        {
            this.uriUpdate.InvokeControllerUriUpdate(new UriInfo(true, false, UriInfo.UriEntityType.BusinessControllers, sbc.Name, []));
        }

        private void HandleUriChange(UriInfo uri)
        {
            if (uri.EntityType == UriInfo.UriEntityType.BusinessControllers)
            {
                if (this.SBCList != null && this.SBCList.Count > 0)
                {
                    // Matches ignoring case and gives null when no controller has that name. A
                    // null result leaves ControllerName unchanged.
                    this.SBC = this.SBCList.FirstOrDefault(x => x.Name.ToLower() == uri.EntityName.ToLower());

                    if (this.SBC != null)
                    {
                        // ControllerName takes the casing stored on the controller, not the casing
                        // in the URI.
                        this.ControllerName = this.SBC.Name;
                    }
                }
            }

            // Tab and item are only overwritten when the URI carries layers. Without layers they
            // keep their previous values.
            if (uri.Layers.Count > 0)
            {
                this.SelectedTab = uri.Layers.FirstOrDefault();

                if (uri.Layers.Count > 1)
                {
                    this.ItemName = uri.Layers[1];
                }
            }

            this.UpdateCascadingUri();

            // The browser URL update is not awaited. The path is built from the solution id and
            // uri.UriPath, not from _uri.
            _ = Task.Run(async () => { await this.jsHandler.UpdateUrl("/Editor/" + this.SolutionId.ToString() + "/" + uri.UriPath, uri.PushToStack); });
        }

        /// <summary>
        /// method fo display a dialog message that tells the fetching references of the sbc at paramater
        /// </summary>
        /// <param name="controllerName">the sbc that was selected for delete</param>
        private void DeleteSBC(string controllerName)
        {
            this.deleteSBC = controllerName;
            // This match is case-sensitive, unlike the lower-cased matching used for selection.
            // The dialog opens only if references are found and the list is non-empty.
            var sbc = this.SBCList.FirstOrDefault(x => x.Name == controllerName);

            if (sbc != null)
            {
                this.deleteSBCRefrences = this.cleanUpService.GetControllersReferences(this.Solution, sbc);
            }
        }

        /// <summary>
        /// method responsible for the actual delete of the sbc
        /// </summary>
        private void DeleteController()
        {
            var sbc = this.SBCList.FirstOrDefault(x => x.Name == this.deleteSBC);

            var result = this.cleanUpService.RemoveController(this.Solution, sbc);

            // The solution is queued as pending whether or not the removal reported errors.
            this.appState.AddPendingSolution(this.Solution);

            if (result.Errors.Count == 0)
            {
                this.appState.InvokeSuccessNotification($"{this.deleteSBC} deleted successfully");

                // Only navigates back to the bare list when the deleted controller is the one open
                // in the side pane. Otherwise the current selection stays.
                if (this.SBC != null && this.SBC.Name == this.deleteSBC)
                {
                    this.SBC = null;
                    this.navManager.NavigateTo($"/Editor/{this.Solution.Configuration.ID}/{UriInfo.UriEntityType.BusinessControllers}");
                }
            }
            else
            {
                this.appState.InvokeErrorNotification($"Delete Failed! {result.MainMessage}");
            }

            //close dialog
            this.deleteSBCRefrences = null;
            this.deleteSBC = null;
        }

        /// <summary>
        /// check to see if sbc is the only refrence to the pelvevan business entity
        /// if it is, display controller is not deletable with specific ref
        /// only need to check if its more then 1 because the controller being deleted will always be in the list of the used sbes
        /// </summary>
        /// <returns>true if found more then one controller</returns>
        private bool FoundMultipleSBE()
        {
            // The deleted controller's own entity is always among the references, so more than one
            // entity means another entity depends on it. While this is true the dialog disables
            // Delete, and each other entity's first linked list gets its own Go to and Delete
            // buttons.
            var sbeInUses = this.deleteSBCRefrences.Where(baseEdit => baseEdit.GetType() == typeof(PelvevanBusinessEntityEditModel)).ToList();

            if (sbeInUses != null && sbeInUses.Count > 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// will return false if the sbe is used by main controller being deleted
        /// </summary>
        /// <param name="sbe">main PelvevanBusinessEntity of the current controller</param>
        /// <returns></returns>
        private bool ExcludeCurrentControllerSBE(PelvevanBusinessEntityEditModel sbe)
        {
            var sbc = this.SBCList.FirstOrDefault(x => x.Name == this.deleteSBC);
            // Returns false for the entity the deleted controller itself uses, so the dialog lists
            // it as the main entity rather than offering a linked list to remove.
            if (sbc != null && sbc.PelvevanBusinessEntity.BusinessEntityName == sbe.BusinessEntityName)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// delete a linked list from the displayed sbe 
        /// because its might be linked from the sbc even thought its named the same as controller (major problem)
        /// </summary>
        /// <param name="sbe"> the displayed sbe</param>
        /// <param name="listName">the linked list name</param>
        private void DeleteLinkedList(PelvevanBusinessEntityEditModel sbe, string listName)
        {
            // clean up the delete warnings box
            this.deleteSBCRefrences.Remove(sbe);

            // The entity is taken out of the references before its list is removed, so its row
            // leaves the dialog even if removal fails. Once only the controller's own entity is
            // left, FoundMultipleSBE turns false and Delete is enabled again.
            var result = this.cleanUpService.RemoveLinkedList(this.Solution, sbe, listName);
            if (result.Errors.Count == 0)
            {
                this.appState.InvokeSuccessNotification($"{listName} linkedlist from {sbe.BusinessEntityName} deleted successfully");
            }
            else
            {
                this.appState.InvokeErrorNotification($"Delete Failed! {result.MainMessage}");
            }
        }

        /// <summary>
        /// clean the pending changes and navigate to the linked list tab
        /// </summary>
        /// <param name="sbcName">the entity the list belongs to</param>
        /// <param name="listName">the name of the list to be created and naviagte to</param>
        public void OpenLinkedList(string sbcName, string listName)
        {
            // The delete dialog state is cleared before the URI update so the dialog is closed
            // when the linked list tab opens.
            this.deleteSBCRefrences = null;
            this.deleteSBC = null;

            var uri = new UriInfo(false, true, UriInfo.UriEntityType.BusinessControllers, sbcName, ["LinkedLists"]);

            if (!string.IsNullOrEmpty(listName))
            {
                // The list name becomes a second layer, for example ["LinkedLists", "Items"], and
                // HandleUriChange reads it as ItemName.
                uri.Layers.Add(listName);
            }

            this.uriUpdate.InvokeControllerUriUpdate(uri);
        }

        private bool IsAuthenticated(BusinessControllerEditModel sbc)
        {
            var aControllerName = this.userService.GetAuthenticationControllerName();
            // The list shows the user icon only for the controller whose name equals the
            // authentication controller name.
            return aControllerName == sbc.Name;
        }

        public void Dispose()
        {
            // Unsubscribes from the shared events so a disposed page no longer receives them.
            if (this.eventHandlersSubscribed)
            {
                this.appState.SBCMethodUpdated -= this.OnSbcMethodUpdated;
                this.appState.SBCListUpdated -= this.OnSbcListUpdated;
                this.appState.OnApplicationReload -= this.OnApplicationReload;
                this.uriUpdate.ControllerUriUpdate -= this.OnControllerUriUpdate;
                //remove event handlers subscription
                this.eventHandlersSubscribed = false;
            }
        }
    }
}
