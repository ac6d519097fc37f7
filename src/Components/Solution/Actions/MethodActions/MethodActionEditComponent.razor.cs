/*
 * Backs the editor panel for one method action in a solution's node graph. Each parameter set
 * rebuilds the solution's method actions, gathers the caller nodes that reference this method, and
 * collects its return actions; the delete, type-locking, publish and interactive handlers all read
 * those lists. When a change would affect callers or dependent methods, the handler leaves the
 * method unchanged, records what blocks it and raises a popup flag for the markup. The navigation
 * handlers build a graph-editor URL, and GoToAction then optionally saves, closes the edit popup
 * and reloads to that URL.
 */
using BlazorMonaco;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using System.ComponentModel.Design;
using Syncfusion.Blazor.DropDowns;
using System;
using Microsoft.Extensions.Configuration.UserSecrets;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Services;
using IAction = Pelvevan.Models.Actions.IAction;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Core;
using Microsoft.Extensions.Options;


namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.MethodActions
{
    public partial class MethodActionEditComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// The markup reads these popup flags; setting one to true is how the handlers below open a
        /// dialog instead of applying a change.
        /// </summary>
        private bool showRequiredDeletePopup = false;
        private bool showReturnDeletePopup = false;
        /// <summary>
        /// Rebuilt on every parameter set from the solution's actions, keeping only the
        /// MethodAction instances.
        /// </summary>
        List<MethodAction> MethodActionList;
        /// <summary>
        /// Filled only while it is empty, so the callers found on the first parameter set are kept
        /// through later sets.
        /// </summary>
        List<MethodCallerAction> MethodCallerActionsList = new List<MethodCallerAction>();
        private bool showValidationPopup = false;
        private bool isLoading = false;
        bool interactivePopup = false;
        bool isInteractive = false;
        /// <summary>
        /// Filled by the validation handler in UnInteractivate; if the list is not empty, the
        /// method stays interactive and a popup opens instead.
        /// </summary>
        List<HasInterActiveActionsLog> InteractiveActionLogs = new List<HasInterActiveActionsLog>();
        bool navigationPopup = false;
        string navigationUrl = "";
        /// <summary>
        /// Hold the variable waiting for confirmation while its delete popup is open.
        /// </summary>
        private ActionVariableMeta deleteRequiredMeta;
        private ActionVariableMeta deleteReturnMeta;
        /// <summary>
        /// Method actions that call this method but are not user interactive themselves; if any
        /// exist, Interactivate is blocked.
        /// </summary>
        private List<MethodAction> noneInteractiveParentActions;
        private List<MethodAction> unPublishMethod;
        private IEnumerable<string> ActionGroupsList;


        [Parameter] public MethodAction MethodAction { get; set; }

        [CascadingParameter(Name = "NodeGraphEditorState")] public NodeGraphEditState NodeGraphEditorState { get; set; }

        List<IAction> PelvevanActions;
        List<ReturnAction> returnActions;

        [Inject] private NavigationManager navManager { get; set; } = null!;
        [Inject] private IActionsValidationHandler actionValidationHandler { get; set; } = null!;
        [Inject] private ISolutionService solutionService { get; set; } = null!;
        [Inject] private IToastService toastService { get; set; } = null!;
        [Inject] private IActionTemplateService actionTempService { get; set; } = null!;
        [Inject] private IActionService actionService { get; set; } = null!;

        protected override void OnParametersSet()
        {
            PelvevanActions = solutionService.GetSolutionConfigurations(Solution).Actions.ToList();
            MethodActionList = new List<MethodAction>();
            foreach (var item in PelvevanActions)
            {
                if (item is MethodAction)
                {
                    MethodActionList.Add(item as MethodAction);
                }

            }
            if (MethodCallerActionsList.Count == 0)
            {
                foreach (var act in PelvevanActions)
                {
                    // A caller counts only when its MethodName equals this method's Name and its
                    // MethodId, as a string, equals ActionId, so a caller carrying the right ID
                    // under a different name is skipped.
                    var callers = act.GetChildrenOfType<MethodCallerAction>()
                    .Where(ac => ac.MethodName == MethodAction.Name
                    && ac.MethodId.ToString() == MethodAction.ActionId)
                    .ToList();
                    if (callers != null)
                    {
                        MethodCallerActionsList.AddRange(callers);
                    }
                }
            }
            returnActions = new List<ReturnAction>();
            // returnActions is reset and passed by ref so FindReturnActions can fill it from this
            // method; EnableReturnTypes reads the result.
            actionTempService.FindReturnActions(ref returnActions, MethodAction);
        }

        /// <summary>
        /// Setting the method interactive is blocked while any non-interactive method action holds
        /// a caller whose MethodId equals this ActionId. Each such method is listed once,
        /// deduplicated by ActionId. Example: if A and B both call this method and only A is
        /// interactive, B alone is listed and the popup opens.
        /// </summary>
        private void Interactivate()
        {
            noneInteractiveParentActions = new List<MethodAction>();
            foreach (var action in MethodActionList)
            {
                var parents = action.GetChildrenOfType<MethodCallerAction>();
                if (parents != null)
                {
                    foreach (var p in parents)
                    {
                        if (p.MethodId == MethodAction.ActionId && !action.IsUserInteractive)
                        {
                            if (!noneInteractiveParentActions.Any(x => x.ActionId == action.ActionId))
                            {
                                noneInteractiveParentActions.Add(action);
                            }

                        }
                    }
                }
            }
            if (noneInteractiveParentActions.Count > 0)
            {
                interactivePopup = true;
                // isInteractive tells the shared popup which direction was requested, because
                // UnInteractivate opens the same popup with false.
                isInteractive = true;
            }
            else
            {
                MethodAction.IsUserInteractive = true;
                toastService.ShowSuccess("Method set to Interactive");
            }
        }
        /// <summary>
        /// The handler lists, by ref, the interactive actions that depend on this method; any entry
        /// keeps the method interactive and opens the popup, while an empty list turns it off at
        /// once.
        /// </summary>
        private void UnInteractivate()
        {
            InteractiveActionLogs = new List<HasInterActiveActionsLog>();
            var methodList = new List<string>();
            actionValidationHandler.ValidateMethodHasInteractiveActions(Solution, MethodAction, ref InteractiveActionLogs, ref methodList);
            if (InteractiveActionLogs.Count > 0)
            {
                interactivePopup = true;
                isInteractive = false;
            }
            else
            {
                MethodAction.IsUserInteractive = false;
                toastService.ShowSuccess("Method set to UnInteractive");
            }
        }


        private List<string> GetDataTypeList()
        {
            List<string> dataList = new List<string> { "String", "Int", "Bool", "BusinessEntity", "BusinessEntity List" };
            return dataList;
        }



        private void RequiredParameterNameChanged(string editedName, ActionVariableMeta actionMeta)
        {
            if (string.IsNullOrEmpty(actionMeta.Name))
            {
                actionMeta.Name = editedName;
            }
            else
            {
                actionMeta.Name = editedName;
            }
        }

        /// <summary>
        /// If any caller exists, removal waits for the popup and DeleteRequiredParameter; with no
        /// callers the variable is removed right away.
        /// </summary>
        private void ConfirmRequiredDelete(ActionVariableMeta actionMeta)
        {
            if (MethodCallerActionsList.Count > 0)
            {
                deleteRequiredMeta = actionMeta;
                showRequiredDeletePopup = true;
            }
            else
            {
                MethodAction.RequiredIncomingVariablesMeta.Remove(actionMeta);
            }
        }
        private void DeleteRequiredParameter(ActionVariableMeta actionMeta)
        {
            MethodAction.RequiredIncomingVariablesMeta.Remove(actionMeta);
            showRequiredDeletePopup = false;
        }
        private void ConfirmReturnDelete(ActionVariableMeta actionMeta)
        {
            MethodAction.ReturnVariablesMeta.Remove(actionMeta);
        }




        /// <summary>
        /// Returns the name of the first top-level action whose descendants contain this exact
        /// caller instance, or an empty string when none does.
        /// </summary>
        private string MainActionName(MethodCallerAction callerAction)
        {
            foreach (var action in PelvevanActions)
            {
                if (action.GetChildrenOfType<MethodCallerAction>().Any(a => a == callerAction))
                {
                    return action.Name;
                }
            }
            return "";
        }

        /// <summary>
        /// Returns false as soon as any caller supplies a non-empty Parameter.Value for a required
        /// parameter with the same Name and SourceAction. It returns true otherwise, including when
        /// the method has no callers.
        /// </summary>
        private bool EnableRequiredTypes(ActionVariableMeta av)
        {
            foreach (var callerAction in MethodCallerActionsList)
            {
                foreach (var variable in callerAction.RequiredParameters)
                {
                    if (variable.Name == av.Name && variable.SourceAction == av.SourceAction && !string.IsNullOrEmpty(variable.Parameter.Value))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same check as EnableRequiredTypes, run against the return parameters of the return
        /// actions collected in OnParametersSet.
        /// </summary>
        private bool EnableReturnTypes(ActionVariableMeta av)
        {
            foreach (var rAction in returnActions)
            {
                foreach (var variable in rAction.ReturnParameters)
                {
                    if (variable.Name == av.Name && variable.SourceAction == av.SourceAction && !string.IsNullOrEmpty(variable.Parameter.Value))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        private async Task Publish()
        {
            // StateHasChanged lets the loading state render before validation runs; no await
            // happens, so the whole method runs synchronously.
            isLoading = true;
            StateHasChanged();
            if (Validate())
            {
                MethodAction.Published = true;
                toastService.ShowSuccess("Action published");
            }
            else
            {
                // A failed validation also clears Published, so publishing an already published
                // method that now has errors unpublishes it.
                MethodAction.Published = false;
                showValidationPopup = true;
            }
            isLoading = false;
        }

        /// <summary>
        /// Fails on the first result that has a General or Logic error; errors of other types do
        /// not block publishing.
        /// </summary>
        private bool Validate()
        {
            foreach (var item in MethodAction.ValidateAll())
            {
                if (item.Errors.Any(x => x.ErrorType == ErrorType.General || x.ErrorType == ErrorType.Logic))
                {
                    return false;
                }
            }
            return true;
        }
        private List<string> unPublishError = new List<string>();
        /// <summary>
        /// Collects every method action whose graph holds a caller of this method, with one message
        /// per method. If any are found, the popup opens and Published is left unchanged.
        /// </summary>
        private void UnPublish()
        {
            unPublishError = new List<string>();
            unPublishMethod = new List<MethodAction>();
            foreach (var method in MethodActionList)
            {
                if (method.GetChildrenOfType<MethodCallerAction>().Any(x => x.MethodId == MethodAction.ActionId))
                {
                    unPublishMethod.Add(method);
                    unPublishError.Add("MethodAction are used in " + method.Name + " MethodAction");
                }
            }
            if (unPublishMethod.Count > 0)
            {
                unPublishPopup = true;
            }
            else
            {
                MethodAction.Published = false;
            }
        }

        /// <summary>
        /// Needs NavigationValidation to run first, because navigateAction and navigationUrl are
        /// set there. If isSave is true, that action is saved before the edit popup is closed with
        /// this method's ID. All popup flags are then cleared, and forceLoad makes a full page
        /// reload.
        /// </summary>
        private void GoToAction(bool isSave)
        {
            if (isSave)
            {
                NodeGraphEditorState.SaveAction(navigateAction.ActionId);
            }
            NodeGraphEditorState.OnActionEditPopupClose.Invoke(MethodAction.ActionId);
            showValidationPopup = false;
            interactivePopup = false;
            unPublishPopup = false;
            navigationPopup = false;
            navManager.NavigateTo(navigationUrl, true);
            StateHasChanged();
        }

        private void NavigationValidation(HasInterActiveActionsLog actionLog)
        {
            // A method log opens that method under both route segments; any other action opens its
            // parent action with itself as the second segment. Example: action 7 inside parent 3
            // of configuration 12 gives /grapheditor/12/3/7?returnurl= followed by the current
            // URI.
            if (actionLog.Action is MethodAction)
            {
                navigationUrl = $"/grapheditor/{Solution.Configuration.ID}/{actionLog.Action.ActionId}" +
                   $"/{actionLog.Action.ActionId}?" +
                   $"returnurl={navManager.Uri}";
            }
            else
            {
                navigationUrl = $"/grapheditor/{Solution.Configuration.ID}/{actionLog.ParentAction.ActionId}" +
                   $"/{actionLog.Action.ActionId}?" +
                   $"returnurl={navManager.Uri}";
            }
            navigateAction = actionLog.Action;
            navigationPopup = true;
        }

        private IAction navigateAction;

        /// <summary>
        /// Overload for an action picked directly, which is opened under both route segments, like
        /// a method log.
        /// </summary>
        private void NavigationValidation(IAction action)
        {
            navigationUrl = $"/grapheditor/{Solution.Configuration.ID}/{action.ActionId}" +
                  $"/{action.ActionId}?" +
                  $"returnurl={navManager.Uri}";
            navigateAction = action;
            navigationPopup = true;
        }

        private bool unPublishPopup = false;
    }
}
