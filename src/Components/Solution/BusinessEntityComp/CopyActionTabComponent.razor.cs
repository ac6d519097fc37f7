/*
 * Code-behind for a tab that lists a solution's copy actions inside a business entity view and
 * lets the user select, create, duplicate and delete them. The controller list and copy-action
 * list are loaded lazily on the first parameter set and kept in fields, which the action handlers
 * reload after they change the solution. The selected copy action is edited in place, and a clone
 * taken when it is selected serves as the baseline for discarding edits. Before a pending edit is
 * abandoned, a JavaScript confirm dialog is shown, and selecting or creating an entry pushes a
 * matching business-entity URI through the URI update service.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Extensions;
using Pelvevan.Services.EditorServices;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Services;
using BlazorMonaco;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Blazor.Editor.Services;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Solution.CopyActions;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp
{
    public partial class CopyActionTabComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// The live instance being edited; it is the same object held in copyActions, so edits show
        /// in the list directly.
        /// </summary>
        private CopyActionEditModel SelectedCopyAction;
        /// <summary>
        /// Clone taken at selection time; Discard restores from a further clone of it, so it stays
        /// unchanged across repeated discards.
        /// </summary>
        private CopyActionEditModel originalcopyAction;
        private string baseUri;
        CopyActionComponent cpComp;
        
        [CascadingParameter(Name = "BeList")]
        public List<BusinessEntityEditModel> BeList { get; set; }
        
        [CascadingParameter(Name = "BusinessEntity")]
        public BusinessEntityEditModel BSE { get; set; }
        /// <summary>
        /// Null means not loaded yet; OnParametersSetAsync fills it once, and Duplicate and
        /// DeleteCopyAction replace it with a fresh list from the service.
        /// </summary>
        List<CopyActionEditModel>? copyActions { get; set; } = null;

        [Inject]
        private ICleanUpService cleanUpService { get; set; } = null!;

        [Inject]
        private IAppUriUpdate uriUpdate { get; set; } = null!;

        [Inject]
        IPelvevanControllerEditService controllerService { get; set; } = null!;
        
        [Inject]
        private IBusinessEntityEditService beService { get; set; } = null!;

        [Inject]
        private IPelvevanJsHandler pelvevanJsHandler { get; set; } = null!;

        [Inject]
        private NavigationManager navManager { get; set; } = null!;

        [Inject]
        private IPelvevanJsHandler jsHandler { get; set; } = null!;

        [Inject]
        private IEditorAppState appState { get; set; } = null!;

        [Inject]
        private IEditorService ES { get; set; } = null!;

        [Inject]
        private ICopyActionEditService copyAES { get; set; } = null!;
        
        List<BusinessControllerEditModel> sbcList { get; set; }
        private string filter = "";
        
        private bool displaySearchBar = false;
        /// <summary>
        /// Set once the user deselects, so later parameter updates no longer reselect the copy
        /// action named in the Uri.
        /// </summary>
        private bool copyActionDeselected = false;
        
        [Parameter]
        public string Uri { get; set; }
        
        protected override async Task OnParametersSetAsync()
        {
            // The loading and selection run on a worker thread, so the rerender is requested
            // through InvokeAsync rather than by calling StateHasChanged directly.
            await Task.Run(() =>
                {
                    // The null checks make each list load only on the first parameter set; later
                    // sets reuse the cached lists.
                    if (sbcList == null)
                    {
                        sbcList = controllerService.GetControllersList(Solution);
                    }

                    if (copyActions == null)
                    {
                        copyActions = copyAES.GetCopyActions(Solution);
                    }

                    if (!copyActionDeselected)
                    {
                        if (!String.IsNullOrEmpty(Uri) && Uri.Contains("CopyAction"))
                        {
                            int uriLength = !string.IsNullOrEmpty(Uri) ? Uri.Split("/").Count() : 0;

                            // Index 6 exists only when the split yields seven or more pieces; for
                            // example "a/b/c/d/e/CopyAction/Foo" splits into seven and gives
                            // "Foo".
                            if (uriLength > 6)
                            {
                                string copyActionName = Uri.Split("/")[6];

                                // Matching is by exact name; if no copy action has that name, the
                                // current selection is left as it was.
                                CopyActionEditModel? copyAction =
                                    copyActions.FirstOrDefault(x => x.Name == copyActionName);

                                if (copyAction != null)
                                {
                                    this.SelectedCopyAction = copyAction;
                                    this.originalcopyAction = copyAction.Clone();
                                }
                            }
                        }
                    }

                    InvokeAsync(StateHasChanged);
                }
            );
        }

        public void CopyActionDeselect()
        {
            if (SelectedCopyAction != null)
            {
                SelectedCopyAction = null;
                copyActionDeselected = true;
                StateHasChanged();
            }
        }
        private async Task UpsertCopyAction(CopyActionEditModel copyAction)
        {
            
            // This is the same list object as copyActions, so adding to it also adds to the
            // displayed list.
            var upsertedCBs = copyActions;
            // An Id not found in the list is treated as a new copy action, which gets a fresh Guid
            // before it is added and applied.
            if (!upsertedCBs.Any(x => x.Id == copyAction.Id))
            {
                copyAction.Id = Guid.NewGuid().ToString();
                upsertedCBs.Add(copyAction);
                ES.ApplyChange(Solution, copyAction);
            }
            else
            {
                ES.ApplyChange(Solution, SelectedCopyAction);
            }
            
            // The solution is marked pending after either branch, so both inserts and updates are
            // tracked.
            appState.AddPendingSolution(Solution);

        }
        
        private Task SelectCopyAction(CopyActionEditModel copyAction)
        {
            // The body runs on the renderer's dispatcher through InvokeAsync, so state changes
            // do not race a render; the click awaits it, so its exceptions are not lost.
            return InvokeAsync( async () =>
            {
                // Only unsaved edits on the current selection trigger the prompt; otherwise the
                // switch happens at once.
                if (SelectedCopyAction != null && SelectedCopyAction.ChangeTracker.HasChanges)
                {
                    var result = await pelvevanJsHandler.Confirm(
                        "By switching to another Copy Action your changes to current Copy Action will be discarded. Do you want to continue to another Copy Action?");
                    if (result)
                    {
                        if (SelectedCopyAction.Id == Guid.NewGuid().ToString())
                        {
                            SelectedCopyAction = null;
                        }
                        else
                        {
                                Discard();
                        }
                    }
                    else
                    { 
                        // Cancelling leaves the current selection and its edits untouched and
                        // skips the URI update.
                        return;
                    }
                }

                SelectedCopyAction = copyAction;
                // The clone becomes the new baseline that Discard restores from.
                originalcopyAction = copyAction.Clone();
                var uri = new UriInfo(false, false, UriInfo.UriEntityType.BusinessEntities, BSE.Name,
                    new List<string> { "CopyAction", copyAction.Name });
                uriUpdate.InvokeBSEUriUpdate(uri);
                await InvokeAsync(StateHasChanged);
            });
        }
        
        private void Discard()
        {
            // Discard puts the restored copy at the edited item's position, so the list order is
            // kept.
            var index = copyActions.IndexOf(SelectedCopyAction);
            if (index != -1)
            {
                copyActions.Remove(SelectedCopyAction);
                // A fresh clone is inserted, so further edits to the restored item do not alter
                // originalcopyAction.
                SelectedCopyAction = originalcopyAction.Clone();
                copyActions.Insert(index, SelectedCopyAction);
            }
            else
            {
                // When the selection is not in the list, such as an unsaved new entry, it is
                // replaced by an empty model.
                SelectedCopyAction = new CopyActionEditModel();
            }
        }
        
        private async Task Duplicate(CopyActionEditModel copyAction)
        {
            bool confirm = await jsHandler.Confirm("Do you confirm to duplicate copy action " + copyAction.Name);
            if (confirm)
            {
                // On success the list is reloaded from the service so the new copy appears; on
                // failure each message in the service's Errors is shown as its own notification.
                var success = copyAES.Duplicate(Solution,copyAction);

                if (success)
                {
                    appState.InvokeSuccessNotification("Copy action " + copyAction.Name + " is duplicated");
                    copyActions = copyAES.GetCopyActions(Solution);
                }
                else
                {
                    foreach (var error in copyAES.Errors)
                    {
                        appState.InvokeErrorNotification(error.Message);
                    }
                }
            }
        }
        
        private async Task DeleteCopyAction(CopyActionEditModel copyAction)
        {
            bool confirm = await jsHandler.Confirm("Do you confirm to delete copy action " + copyAction.Name);
            if (confirm)
            {
                // The result is checked against Success before the list is reloaded, so a failed
                // removal leaves the list and selection unchanged.
                var res = cleanUpService.RemoveCopyAction(Solution, copyAction);
                if (res.Result == PelvevanActionResult.PelvevanActionsResults.Success)
                {
                    copyActions = copyAES.GetCopyActions(Solution);
                    // This compares references; the selection is cleared only when the deleted
                    // instance is the one being edited.
                    if (SelectedCopyAction == copyAction)
                    {
                        SelectedCopyAction = null;
                    }
                    appState.InvokeSuccessNotification("Copy action:" + copyAction.Name + " is deleted successfully");
                }
                else
                {
                    appState.InvokeErrorNotification("Delete Failed!");
                }
            }
        }
        
        private async Task AddNewCopyAction()
        {
            // This follows the same confirm-then-discard rule as SelectCopyAction, but the new
            // entry is created only after the discard.
            if (SelectedCopyAction != null && (SelectedCopyAction.ChangeTracker.HasChanges))
            {
                bool result = await pelvevanJsHandler.Confirm(
                    "By switching to another Copy Action your changes to current Copy Action will be discarded. Do you want to continue to another Copy Action?");
                if (result)
                {
                    Discard();
                    await CreateNewCopyAction();
                }
                else
                {
                    return;
                }
            }
            else
            {
                await CreateNewCopyAction();
            }
        }
        
        private async Task CreateNewCopyAction()
        {
            // The new model starts with Source set to the current business entity and is not added
            // to copyActions here.
            SelectedCopyAction = new CopyActionEditModel()
            {
                Source = BSE.Name
            };
            var uri = new UriInfo(false, false, UriInfo.UriEntityType.BusinessEntities, BSE.Name,
                new List<string> { "CopyAction", "NewCopyAction" });
            uriUpdate.InvokeBSEUriUpdate(uri);
            // A null baseUri is replaced by an empty string before the URL is updated.
            await pelvevanJsHandler.UpdateUrl(baseUri ?? "", true);
        }
    }
}
