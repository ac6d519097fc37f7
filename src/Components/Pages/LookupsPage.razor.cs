using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.WebUtilities;

using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Core;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Growl = Blazored.Toast;

using System.Web;
using Pelvevan.Extensions;
using static Pelvevan.Blazor.Editor.Data.UriInfo;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    /// <summary>
    /// LookupsPage class. Handles displaying and editing data
    /// about lookups.
    /// </summary>
    [Layout(typeof(Shared.EditorMainLayout))]
    [Route("/Editor/{SolutionId}/Lookups")]
    [Route("/Editor/{SolutionId}/Lookups/{LookupName}")]
    [Route("/Editor/{SolutionId}/Lookups/{LookupName}/{TabName}")]
    public partial class LookupsPage : PelvevanSolutionComponentBase, IDisposable
    {
        #region Inject Fields
        /// <summary>
        /// Gets or sets the CleanUpService.
        /// The service that cleans up lookups.
        /// </summary>
        [Inject]
        private ICleanUpService cleanUpService { get; set; }


        /// <summary>
        /// Gets or sets the UriUpdate.
        /// The service that notifies about uri updates.
        /// </summary>
        [Inject]
        private IAppUriUpdate uriUpdate { get; set; }

        /// <summary>
        /// Gets or sets the PelvevanJsHandler.
        /// The service that handles Javascript methods.
        /// </summary>
        [Inject]
        private IPelvevanJsHandler pelvevanJsHandler { get; set; }

        /// <summary>
        /// Gets or sets the Manager which manages navigation.
        /// </summary>
        [Inject]
        NavigationManager navManager { get; set; }

        /// <summary>
        /// Gets or sets the JsHandler.
        /// The service that handles Javascript methods.
        /// </summary>
        [Inject]
        private IPelvevanJsHandler jsHandler { get; set; }

        /// <summary>
        /// Gets or sets the AppState.
        /// The app's current state service.
        /// </summary>
        [Inject]
        private IEditorAppState appState { get; set; }

        /// <summary>
        /// Gets or sets the EditorService.
        /// The service that edits data.
        /// </summary>
        [Inject]
        private IEditorService ES { get; set; }

        /// <summary>
        /// Gets or sets the LookupEditService.
        /// The service that edits lookup data.
        /// </summary>
        [Inject]
        private ILookupEditService lookupES { get; set; }

        /// <summary>
        /// Gets or sets the SolutionService.
        /// The service that handles solution data.
        /// </summary>
        [Inject]
        private ISolutionService solutionService { get; set; }

        #endregion

        #region Parameters
        /// <summary>
        /// Gets or sets the Id of the solution
        /// that is being edited.
        /// </summary>
        [Parameter]
        public string SolutionId { get; set; }

        /// <summary>
        /// Gets or sets the name of the lookup being
        /// edited.
        /// </summary>
        [Parameter]
        public string LookupName { get; set; }


        /// <summary>
        /// Gets or sets the name of the tab being
        /// edited.
        /// </summary>
        [Parameter]
        public string TabName { get; set; }
        #endregion

        /// <summary>
        /// Gets or sets the Lookups.
        /// The lookups of the solution.
        /// </summary>
        public List<LookUpEditModel> Lookups { get; set; }

        #region Local Variables
        /// <summary>
        /// When this is non-empty, the page shows only the alert instead of the editor.
        /// </summary>
        private string error;

        /// <summary>
        /// The currently selected lookup.
        /// </summary>
        public LookUpEditModel SelectedLookup;

        private LookUpEditModel originalLookup;

        private string baseUri;
        private string _uri;

        private string deletelookup;

        private List<BaseEditModel> deleteLookupRefrences;
        private bool isLoadingDeleteRefrence;
        private bool applicationReloadSubscribed;
        #endregion

        #region Setup Methods

        /// <summary>
        /// Setup Uri with lookup parameters.
        /// </summary>
        protected override void OnInitialized()
        {
            UpdateCascadingUri();
            uriUpdate.LookupUriUpdate += OnLookupUriUpdate;
        }
        /// <summary>
        /// Builds the URI passed to LookupComponent. Example: SolutionId "abc", LookupName
        /// "Colors", TabName "Items" gives "/Editor/abc/Lookups/Colors/Items". TabName is ignored
        /// when there is no LookupName.
        /// </summary>
        private void UpdateCascadingUri()
        {
            _uri = "";
            baseUri = $"/Editor/{SolutionId.ToString()}/{UriEntityType.Lookups}";
            _uri += baseUri;
            if (!string.IsNullOrEmpty(LookupName))
            {
                _uri += "/" + LookupName;
                if (!string.IsNullOrEmpty(TabName))
                {
                    _uri += "/" + TabName;
                }
            }
        }

        /// <summary>
        /// The method call that handle uri changes
        /// </summary>
        protected override void OnParametersSet()
        {
            UpdateCascadingUri();
            error = null;
            // Cleared on every parameter change so a snapshot from the previous lookup can never
            // be restored onto a different one.
            originalLookup = null;
            if (SolutionId != null && Guid.TryParse(SolutionId, out var solutionIdGuid))
            {
                Solution = solutionService.GetSolutionById(SolutionId);
                // OnParametersSet runs on every route change, so the flag keeps the reload handler
                // from being attached more than once. Dispose uses the same flag to detach it.
                if (!applicationReloadSubscribed)
                {
                    appState.OnApplicationReload += OnApplicationReload;
                    applicationReloadSubscribed = true;
                }
                if (Solution == null)
                {
                    error = "solution not found!";
                }
                Lookups = lookupES.GetLookups(Solution);
                // The name taken from the route is matched exactly here, while HandleUriChange
                // matches names ignoring case.
                if (LookupName != null)
                {
                    SelectedLookup = Lookups.FirstOrDefault(x => x.Name == LookupName);
                    if (SelectedLookup != null)
                    {
                        originalLookup = SelectedLookup.Clone();
                    }
                }
                else
                {
                    //navigate to ../lookups?new for creating new lookup
                    var query = new Uri(navManager.Uri)
                        .Query;
                    // Keeps the navigation URI without the "?new" query. Example:
                    // "/Editor/abc/Lookups?new" becomes "/Editor/abc/Lookups". This value is later
                    // passed to UpdateUrl.
                    baseUri = navManager.Uri.Replace("?new", "");
                    var queryDictionary = QueryHelpers.ParseQuery(query);
                    // A "new" query key, with or without a value, opens an empty lookup ready for
                    // creation.
                    if (queryDictionary.ContainsKey("new"))
                    {
                        SelectedLookup = new LookUpEditModel(true);
                        // The new lookup gets its own change tracker so that leaving it with
                        // unsaved edits triggers the discard prompt.
                        SelectedLookup.AttachTracker(new ChangeTracker(),true);

                    }
                }

            }
            else
            {
                error = "solutionIdNotValid";
            }
        }
        /// <summary>
        /// Handle the event that the uri is updated.
        /// </summary>
        /// <param name="uri">The value of teh updated uri</param>
        private void OnLookupUriUpdate(UriInfo uri)
        {
            HandleUriChange(uri);
            // Only re-render when the update asks for it. InvokeAsync is used because this event
            // can arrive from outside the render context.
            if (uri.StateHasChanged)
                InvokeAsync(StateHasChanged);
        }
        private void OnApplicationReload()
        {
            // Reloads the solution after an application-wide reload so the page does not keep
            // showing the old instance.
            Solution = solutionService.GetSolutionById(SolutionId);
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Dispose callback handler.
        /// </summary>
        public void Dispose()
        {
            uriUpdate.LookupUriUpdate -= OnLookupUriUpdate;
            if (applicationReloadSubscribed)
            {
                appState.OnApplicationReload -= OnApplicationReload;
                applicationReloadSubscribed = false;
            }
        }

        /// <summary>
        /// Handles the actions to perform after the page has been rendered.
        /// Scrolls the specified lookup name into view in the lookup list.
        /// </summary>
        /// <param name="firstRender">The flag indicating whether it is the first time the page is rendering.</param>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // The element id in the markup uses the lower-cased name, so the same conversion
                // is applied here to find it.
                if (LookupName != null)
                {
                    await jsHandler.ScrollIntoView("lookup-list-items-" + LookupName.ToLower());
                }
            }
        }
        #endregion

        #region UI Event Methods
        /// <summary>
        /// Upsert a lookup item.
        /// </summary>
        /// <param name="lookup">The lookup item</param>
        private async Task UpsertLookup(LookUpEditModel lookup)
        {
            // An Id not found in the list marks a new lookup. It gets a fresh Guid before being
            // added, so later upserts find it and update it in place instead of adding it twice.
            if (!Lookups.Any(x => x.Id == lookup.Id))
            {
                lookup.Id = Guid.NewGuid().ToString();
                Lookups.Add(lookup);
                originalLookup = lookup.Clone();
            }
            ES.ApplyChange(Solution, lookup);
            // Marks the solution as having pending changes after the change has been applied to
            // it.
            appState.AddPendingSolution(Solution);
        }

        /// <summary>
        /// Select a lookup.
        /// </summary>
        /// <param name="lookup">The lookup item</param>
        private void SelectLookup(LookUpEditModel lookup)
        {
            // Runs on a background thread so the confirm dialog can be awaited without holding the
            // click handler. The caller returns before the user answers, so the re-render at the
            // end has to go through InvokeAsync.
            Task.Run(async () =>
            {
                if (SelectedLookup != null && SelectedLookup.ChangeTracker.HasChanges)
                {
                    bool result = await pelvevanJsHandler.Confirm("By switching to another Lookup your changes to current Lookup will be discarded. Do you want to continue to another Lookup?");
                    if (result)
                    {
                        // A lookup created with "New Lookup" keeps the empty Guid as its Id and is
                        // not in Lookups. Discard could not restore it, so the selection is simply
                        // dropped.
                        if (SelectedLookup.Id == Guid.Empty.ToString())
                        {
                            SelectedLookup = null;
                        }
                        else
                        {
                            Discard();
                        }
                    }
                    else
                    {
                        // If the user cancels, the current lookup stays selected with its edits
                        // and the URL is left unchanged.
                        return;
                    }
                }
                SelectedLookup = lookup;
                // The clone is the snapshot Discard restores from, so it must be taken at the
                // moment of selection, before any edits.
                originalLookup = lookup.Clone();
                HandleUriChange(new UriInfo(true, false, UriEntityType.Lookups, lookup.Name, new List<string>()));
                await InvokeAsync(StateHasChanged);
            });
        }
        /// <summary>
        /// Discard a change of a lookup.
        /// </summary>
        private void Discard()
        {
            // The restored copy is put back at the same index so the list order does not jump.
            // Example: a lookup at index 3 is removed and its clone is inserted at 3.
            int index = Lookups.IndexOf(SelectedLookup);
            if (index != -1)
            {

                Lookups.Remove(SelectedLookup);
                // Cloning again keeps originalLookup untouched, so later discards can restore from
                // the same snapshot.
                SelectedLookup = originalLookup.Clone();
                SelectedLookup.AttachTracker(new ChangeTracker(),true);

                Lookups.Insert(index, SelectedLookup);
            }
            else
            {
                // The lookup is not in the list, for example one still unsaved, so there is
                // nothing to restore and an empty model takes its place.
                SelectedLookup = new LookUpEditModel();
            }
        }

        /// <summary>
        /// Duplicate a lookup.
        /// </summary>
        /// <param name="lookup">The lookup item.</param>
        private async Task Duplicate(LookUpEditModel lookup)
        {
            // On success the whole list is reloaded from the solution, which replaces the Lookups
            // instance.
            bool confirm = await jsHandler.Confirm("Do you confirm to duplicate Lookup " + lookup.Name);
            if (confirm)
            {
                bool success = lookupES.Duplicate(Solution, lookup);
                if (success)
                {
                    appState.InvokeSuccessNotification("Lookup " + lookup.Name + " is duplicated");
                    Lookups = lookupES.GetLookups(Solution);
                }
                else
                {
                    foreach (Error error in lookupES.Errors)
                    {
                        appState.InvokeErrorNotification(error.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the references of a lookup to show on delete dialog
        /// </summary>
        private async Task Delete(LookUpEditModel lookup)
        {
            // The name is stored first, so the dialog opens and shows the loading state while
            // references are still being gathered.
            deletelookup = lookup.Name;
            isLoadingDeleteRefrence = true;
            if (lookup != null)
            {
                await Task.Run(() =>
                {
                    // Reference gathering runs off the UI thread. A null result list means the
                    // dialog is closed.
                    deleteLookupRefrences = cleanUpService.GetLookupReferences(Solution, lookup);
                    isLoadingDeleteRefrence = false;
                });
            }
        }
        private async Task DeleteLookup()
        {
            // The lookup is found again by the name stored in Delete, since the dialog only passes
            // the name back.
            LookUpEditModel lookup = Lookups.FirstOrDefault(x => x.Name == deletelookup);
            if (lookup != null)
            {
                PelvevanActionResult result = cleanUpService.RemoveLookup(Solution, lookup);
                if (lookup != null && result.Errors.Count == 0)
                {
                    appState.InvokeSuccessNotification($"{lookup.Name} deleted successfully");
                    Lookups.Remove(lookup);
                    if (SelectedLookup != null || originalLookup != null)
                    {
                        // If the deleted lookup was the one open, the URL goes back to the list
                        // root so the route no longer names it, and the selection is cleared.
                        if (SelectedLookup != null && lookup.Name == SelectedLookup.Name)
                        {
                            await pelvevanJsHandler.UpdateUrl(baseUri, true);
                            SelectedLookup = null;
                            originalLookup = null;
                        }
                    }
                }
                else
                {
                    appState.InvokeErrorNotification("Delete Failed! " + result.MainMessage);
                }
                // Clearing both fields closes the reference dialog whether the delete succeeded or
                // failed.
                deleteLookupRefrences = null;
                deletelookup = null;
            }
        }
        private async Task AddNewLookup()
        {
            // If the user declines, nothing changes and the current lookup stays open with its
            // edits.
            if (SelectedLookup != null && SelectedLookup.ChangeTracker.HasChanges)
            {
                bool result = await pelvevanJsHandler.Confirm("By switching to another Copy Action your changes to current Copy Action will be discarded. Do you want to continue to another Copy Action?");
                if (result)
                {
                    Discard();
                    await CreateNewLookup();
                }
            }
            else
            {
                await CreateNewLookup();
            }
        }
        private async Task CreateNewLookup()
        {
            SelectedLookup = new LookUpEditModel(true);
            SelectedLookup.AttachTracker(new ChangeTracker(), true);
            originalLookup = null;
            // baseUri can be null here, and an empty string is passed instead.
            await pelvevanJsHandler.UpdateUrl(baseUri ?? "", true);
        }
        /// <summary>
        /// Handle a uri change.
        /// </summary>
        /// <param name="uri">The new uri.</param>
        private void HandleUriChange(UriInfo uri)
        {
            // The lookup is re-selected by name, ignoring case, but only while some lookup is
            // already selected. Otherwise the selection is left as it is.
            if (uri.EntityName != null && SelectedLookup != null && Lookups != null)
            {
                var found = Lookups.FirstOrDefault(x => x.Name.ToLower() == uri.EntityName.ToLower());
                // A tab switch names the open lookup itself; its snapshot stays, so Discard still
                // restores the state from before the edits.
                if (found != SelectedLookup) originalLookup = found?.Clone();
                SelectedLookup = found;
                LookupName = uri.EntityName;
            }
            if (uri.Layers != null && uri.Layers.Count > 0)
            {
                // Only the first layer is used as the tab name.
                TabName = uri.Layers.FirstOrDefault();
            }
            UpdateCascadingUri();
            // The browser URL update is fire-and-forget, so this method returns before the address
            // bar changes.
            Task.Run(async () =>
            {
                await jsHandler.UpdateUrl($"/Editor/{SolutionId.ToString()}/{UriEntityType.Lookups}/{uri.UriPath}", uri.PushToStack);
            });
        }

        /// <summary>
        /// Clears references to a deleted lookup.
        /// </summary>
        private void ClearLookup()
        {
            if (deleteLookupRefrences != null)
            {
                foreach (BaseEditModel lookupRef in deleteLookupRefrences)
                {
                    if (lookupRef is BaseEntityEditModel baseEntityEditModel)
                    {
                        foreach (var property in baseEntityEditModel.Properties.Property)
                        {
                            // Clearing blanks the control type as well as the lookup name, so the
                            // property no longer uses a lookup control.
                            if (property.Input != null && property.Input.LookupName == deletelookup)
                            {
                                property.Input.LookupName = "";
                                property.Input.ControlType = "";
                            }
                            if (property.Label != null && property.Label.LookupName == deletelookup)
                            {
                                property.Label.LookupName = "";
                                property.Label.ControlType = "";
                            }
                        }
                        ES.ApplyChange(Solution, baseEntityEditModel);
                    }
                }
            }
        }

        /// <summary>
        /// Method to Replace lookup with the selected value
        /// </summary>
        /// <param name="val">The lookup value</param>
        private void ApplyReplaceLookup(string val)
        {
            if (deleteLookupRefrences != null)
            {
                foreach (BaseEditModel lookupRef in deleteLookupRefrences)
                {
                    if (lookupRef is BaseEntityEditModel baseEntityEditModel)
                    {
                        foreach (var property in baseEntityEditModel.Properties.Property)
                        {
                            // Replacing changes only the lookup name and keeps the existing
                            // control type.
                            if (property.Input != null && property.Input.LookupName == deletelookup)
                            {
                                property.Input.LookupName = val;
                            }
                            if (property.Label != null && property.Label.LookupName == deletelookup)
                            {
                                property.Label.LookupName = val;

                            }
                        }
                        ES.ApplyChange(Solution, baseEntityEditModel);
                    }
                }
            }
        }
        #endregion

        #region Search methods
        /// <summary>
        /// The empty default makes the name filter match every lookup. displaySearchBar is flipped
        /// on every splitter collapse and expand.
        /// </summary>
        private string filter = "";
        private bool displaySearchBar = false;
        #endregion
    }
}
