/*
 * Code-behind for a Blazor component that shows a list of actions split into named groups, with a
 * text search and a selection toggle for each action. OnParametersSet wraps each incoming action
 * in a private ActionModel that starts unselected, and asks the action service for the group
 * names. GetActionList then filters those wrappers by group and search text. The wrapper list is
 * rebuilt on every parameter set, so selections are lost whenever the parent passes parameters
 * again. AddNewAction opens the graph editor route for a new action, choosing the route from the
 * header text.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Components.Solution.Actions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Configuration;
using Pelvevan.Extensions;
using Pelvevan.Models.Actions;
using Pelvevan.Models.ViewModels;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    public partial class ActionDetailsComponent
    {
        [Parameter] public bool HideEmptyActions { get; set; } = false;
        bool toggleCollapse = false;
        bool showDefault = false;
        /// <summary>
        /// Search text checked against action names in GetActionList; an empty string turns off
        /// name filtering.
        /// </summary>
        string searchAction = "";

        #region Services Injected

        [Inject] private IActionService actionService { get; set; } = null!;
        [Inject] private IActionTemplateService actionTempService { get; set; } = null!;

        [Inject] private NavigationManager navManager { get; set; } = null;

        #endregion

        #region Parameters

        [Parameter] public string MainActionHeader { get; set; }
        [Parameter] public List<IAction> Actions { get; set; }

        [Parameter]
        public EventCallback<IAction> OnActionDelete { get; set; }

        #endregion

        #region Fields

        List<ActionModel> ActionModelList;
        List<PelvevanComboBoxModel> ActionGroupList;

        #endregion

        #region Life Cycle
        protected override void OnParametersSet()
        {
            ActionModelList = new();
            showDefault = false;

            // When Actions is null or empty, ActionModelList stays an empty list rather than null,
            // so GetActionList can still loop over it.
            if (Actions != null && Actions.Count > 0)
            {
                foreach (var action in Actions)
                {
                    ActionModelList.Add(new ActionModel
                    {
                        Action = action,
                        IsSelected = false,
                    });
                }
            }

            if (ActionModelList == null || ActionModelList.Count == 0)
            {
            }

            var typeOfAction = MainActionHeader.ToLower().Split(" ").First();

            // Group names come from the raw Actions list, not from the wrappers.
            ActionGroupList = actionService.GetActionsGroupNames(Actions);
        }

        /// <summary>
        /// Recomputes only the group names and keeps ActionModelList, so current selections
        /// survive.
        /// </summary>
        private async Task Regroup()
        {
            ActionGroupList = actionService.GetActionsGroupNames(Actions);
        }

        #endregion

        #region Layout

        /// <summary>
        /// UserAction and EventAction are grouped by TargetController, and IStartingAction by
        /// GroupName. An empty groupName also collects actions whose key is null or empty. Actions
        /// of any other type are never returned. The type checks run in order, so an action that
        /// matches more than one type is handled by the first branch that fits.
        /// </summary>
        private List<ActionModel> GetActionList(string groupName)
        {
            List<ActionModel> actionList = new List<ActionModel>();
            foreach (ActionModel am in ActionModelList)
            {
                if (am.Action is UserAction UA)
                {
                    if (string.IsNullOrEmpty(searchAction))
                    {
                        if (UA.TargetController == groupName || (groupName == "" && string.IsNullOrEmpty(UA.TargetController)))
                        {
                            actionList.Add(am);
                        }
                    }
                    else
                    {
                        // The search is a case-insensitive substring match on the trimmed text, so
                        // " Save " matches "SaveOrder". A search of only spaces is not empty, so
                        // it takes this branch; it trims to "", which every name contains.
                        if (((UA.TargetController == groupName || (groupName == "" && string.IsNullOrEmpty(UA.TargetController))) &&
                            am.Action.Name.ToLower().Contains(searchAction.Trim().ToLower())))
                        {
                            actionList.Add(am);
                        }
                    }
                }
                else if (am.Action is EventAction EA)
                {
                    if (string.IsNullOrEmpty(searchAction))
                    {
                        if (EA.TargetController == groupName || (groupName == "" && string.IsNullOrEmpty(EA.TargetController)))
                        {
                            actionList.Add(am);
                        }
                    }
                    else
                    {
                        if (((EA.TargetController == groupName || (groupName == "" && string.IsNullOrEmpty(EA.TargetController))) &&
                            am.Action.Name.ToLower().Contains(searchAction.Trim().ToLower())))
                        {
                            actionList.Add(am);
                        }
                    }
                }
                else if (am.Action is IStartingAction SA)
                {
                    if (string.IsNullOrEmpty(searchAction))
                    {
                        if (SA.GroupName == groupName || (groupName == "" && string.IsNullOrEmpty(SA.GroupName)))
                        {
                            actionList.Add(am);
                        }
                    }
                    else
                    {
                        if (((SA.GroupName == groupName || (groupName == "" && string.IsNullOrEmpty(SA.GroupName))) &&
                            am.Action.Name.ToLower().Contains(searchAction.Trim().ToLower())))
                        {
                            actionList.Add(am);
                        }
                    }
                }
            }

            return actionList;
        }

        /// <summary>
        /// Finds the wrapper that holds this same action and flips its selection flag.
        /// </summary>
        private void OnActionCheckSelected(IAction action)
        {
            var am = ActionModelList.FirstOrDefault(a => a.Action == action);
            am.IsSelected = !am.IsSelected;
        }

        /// <summary>
        /// The header checks run in order, so a header that contains both "User" and "Event" goes
        /// to the UserAction route. A header that matches none of the four words does not navigate.
        /// Passing false for forceLoad keeps the navigation inside the running app instead of
        /// reloading the page.
        /// </summary>
        private void AddNewAction()
        {
            if (MainActionHeader.Contains("User"))
            {
                navManager.NavigateTo($"grapheditor/{Solution.Configuration.ID}/UserAction", false);
            }
            else if (MainActionHeader.Contains("Event"))
            {
                navManager.NavigateTo($"grapheditor/{Solution.Configuration.ID}/EventAction", false);
            }
            else if (MainActionHeader.Contains("Method"))
            {
                navManager.NavigateTo($"grapheditor/{Solution.Configuration.ID}/MethodAction", false);
            }
            else if (MainActionHeader.Contains("Background"))
            {
                navManager.NavigateTo($"grapheditor/{Solution.Configuration.ID}/BackgroundAction", false);
            }
        }

        #endregion

        /// <summary>
        /// Pairs an action with a selection flag that exists only in the UI.
        /// </summary>
        private class ActionModel
        {
            public IAction Action { get; set; }
            public bool IsSelected { get; set; }
        }

    }
}
