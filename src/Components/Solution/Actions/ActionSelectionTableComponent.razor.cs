/*
 * Renders a table of actions grouped under the header names in MainActionTypeList, with a global
 * Select All, a checkbox for each group and one for each action. OnParametersSet rebuilds the
 * group rows and asks the action template service which method actions each action uses, storing
 * the result in UsedInMethods. Selecting an action through its cell or its group selects and locks
 * (Disabled) the methods it uses. Deselecting unlocks such a method only when no other selected
 * main action still calls it. Selection state is held on the ActionModel instances passed in
 * through AllActionModels.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Syncfusion.Blazor.Buttons;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions;

public class ActionSelectionTableComponent : PelvevanSolutionComponentBase
{
    [Parameter]
    public List<string> MainActionTypeList { get; set; }
    
    [Parameter]
    public List<ActionModel>? AllActionModels { get; set; }

    [Inject]
    private IActionTemplateService? atService { get; set; } = default!;
    
    /// <summary>
    /// Holds one entry per name in MainActionTypeList and is rebuilt on every parameter set, so
    /// group checkboxes go back to unchecked at that point.
    /// </summary>
    List<ActionHeaderModel> actionHeaderModels = new List<ActionHeaderModel>();
    
    bool selectAll = false;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (AllActionModels == null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex align-items-center");
        builder.AddMarkupContent(2, "<div class=\"me-2\">Select All</div>\n        ");
        builder.OpenComponent<SfCheckBox<bool>>(3);
        builder.AddComponentParameter(4, "Checked", selectAll);
        builder.AddComponentParameter(5, "CheckedChanged",
            EventCallback.Factory.Create<bool>(this, (bool check) => SelectAllCheck(check, "")));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(6, "\n    ");
        builder.OpenElement(7, "table");
        builder.AddAttribute(8, "class", "table table-hover export-table");

        // A group whose name matches no action kind, or whose kind has no actions, is left out
        // entirely, header included.
        foreach (var mainAction in actionHeaderModels)
        {
            var actions = GetActions(mainAction.ActionHeader);
            if (actions.Count == 0)
            {
                continue;
            }

            builder.OpenElement(9, "thead");
            builder.OpenElement(10, "tr");
            // The header name, lowercased with spaces removed, becomes the row's CSS class; for
            // example "User Actions" gives "useractions".
            builder.AddAttribute(11, "class", mainAction.ActionHeader.Replace(" ", "").ToLower());
            builder.OpenElement(12, "th");
            builder.OpenComponent<SfCheckBox<bool>>(13);
            builder.AddComponentParameter(14, "Checked", mainAction.IsSelected);
            builder.AddComponentParameter(15, "CheckedChanged",
                EventCallback.Factory.Create<bool>(this, (bool check) => SelectAllCheck(check, mainAction.ActionHeader)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(16, "\n                        ");
            builder.OpenElement(17, "th");
            builder.AddContent(18, $"{mainAction.ActionHeader} ({actions.Count})");
            builder.CloseElement();
            builder.AddMarkupContent(19, "\n                        <th colspan=\"2\"></th>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(20, "\n                ");
            builder.OpenElement(21, "tbody");

            foreach (var action in actions)
            {
                builder.OpenElement(22, "tr");
                builder.AddAttribute(23, "onclick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => ActionCheckChange(action)));
                builder.AddAttribute(24, "style", "cursor:pointer");
                builder.OpenElement(25, "td");
                builder.AddAttribute(26, "width", "50px");
                // Stopping propagation on the checkbox cell means a click there runs
                // ActionCheckChange once and does not run it again through the row's own handler.
                builder.AddEventStopPropagationAttribute(27, "onclick", true);
                builder.AddAttribute(28, "onclick",
                    EventCallback.Factory.Create<MouseEventArgs>(this, () => ActionCheckChange(action)));
                builder.OpenComponent<SfCheckBox<bool>>(29);
                builder.AddComponentParameter(30, "Disabled", action.Disabled);
                builder.AddComponentParameter(31, "Checked", action.IsSelected);
                // The checkbox's own change leaves the flag to the cell click, which toggles it once
                // and cascades to used methods.
                builder.AddComponentParameter(32, "CheckedChanged",
                    EventCallback.Factory.Create<bool>(this, () => { }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(33, "\n                            ");
                builder.OpenElement(34, "td");
                builder.AddContent(35, action.Action.Name);
                builder.CloseElement();
                builder.AddMarkupContent(36, "\n                            <td></td>");
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        if (AllActionModels != null)
        {
            GetActionHeader();
            var allActions = AllActionModels.Select(a => a.Action).ToList();
            foreach (var am in AllActionModels)
            {
                var usedInMethods3 = new List<IAction>() { };
                // The service fills the list passed by ref, and that list becomes this model's
                // UsedInMethods, which the cascade and unlock checks read.
                atService!.GetUsedInMethodActions(am.Action, allActions, ref usedInMethods3);
                am.UsedInMethods = usedInMethods3;
            }
        }
    }

    private void GetActionHeader()
    {
        actionHeaderModels = new List<ActionHeaderModel>();
        foreach (var mainAction in MainActionTypeList)
        {
            actionHeaderModels.Add(new ActionHeaderModel()
            {
                ActionHeader = mainAction,
                IsSelected = false
            });
        }
    }

    /// <summary>
    /// Maps a group name to an action kind by a case-insensitive substring test, checked in the
    /// order user, event, background, method, so "Background Events" yields EventAction items. A
    /// name that matches none of them yields an empty list.
    /// </summary>
    private List<ActionModel> GetActions(string actionType)
    {
        List<ActionModel> actionsList = new List<ActionModel>();
        if (actionType.ToLower().Contains("user"))
        {
            actionsList = AllActionModels.Where(a => a.Action is UserAction).ToList();
        }
        else if (actionType.ToLower().Contains("event"))
        {
            actionsList = AllActionModels.Where(a => a.Action is EventAction).ToList();
        }
        else if (actionType.ToLower().Contains("background"))
        {
            actionsList = AllActionModels.Where(a => a.Action is BackgroundAction).ToList();
        }
        else if (actionType.ToLower().Contains("method"))
        {
            actionsList = AllActionModels.Where(a => a.Action is MethodAction).ToList();
        }

        return actionsList;
    }

    /// <summary>
    /// An empty name means the global Select All. It sets every group and every listed action
    /// directly, disabled ones included, without cascading to used methods.
    /// </summary>
    private void SelectAllCheck(bool check, string mainActionName = "")
    {
        if (mainActionName == "")
        {
            selectAll = check;
            foreach (var ah in actionHeaderModels)
            {
                ah.IsSelected = check;
                foreach (var am in GetActions(ah.ActionHeader))
                {
                    am.IsSelected = check;
                }
            }
        }
        else
        {
            // A group change clears the global flag, even when checking. It cascades each action
            // before setting it, so a locked action keeps its state.
            var ah = actionHeaderModels.FirstOrDefault(x => x.ActionHeader == mainActionName);
            ah.IsSelected = check;
            selectAll = false;

            foreach (var am in GetActions(mainActionName))
            {
                CheckCascadedMethodAction(am,check);

                if (!am.Disabled)
                {
                    am.IsSelected = check;
                }
            }
        }
    }
    
    /// <summary>
    /// Toggles from the current flag. The cascade runs before the action's own flag changes and,
    /// like the flag update, is skipped when the action itself is locked as a used method.
    /// </summary>
    void ActionCheckChange(ActionModel action)
    {
        var check = !action.IsSelected;
        var selectedAction = AllActionModels.FirstOrDefault(am => am == action);
        
        CheckCascadedMethodAction(selectedAction, check);

        if (!selectedAction.Disabled)
        {
            selectedAction.IsSelected = check;
        }
    }

    /// <summary>
    /// Looks through the other methods that parentAction uses for a MethodCallerAction that calls
    /// action. For the first such caller it resolves the owning main action in Solution and returns
    /// whether that action is selected. If no caller is found it returns false, which lets the
    /// method be unlocked.
    /// </summary>
    private bool CheckForDisable(ActionModel parentAction, IAction action)
    {
        foreach (var item in parentAction.UsedInMethods) 
        {
            if (item.ActionId != action.ActionId)
            {
                var usedInAction =
                    item.GetChildrenOfType<MethodCallerAction>().FirstOrDefault(x=>x.MethodId == action.ActionId);
                if (usedInAction != null)
                {
                    var callerParent = atService.GetParentMainAction(Solution,  usedInAction.ActionId);
                    var found = AllActionModels.FirstOrDefault(a=>a.IsSelected && a.Action.ActionId == callerParent.ActionId);
                    return found != null;
                }
            }
        }

        return false;
    }

    private void CheckCascadedMethodAction(ActionModel selectedAction, bool check)
    {
        if (!selectedAction.Disabled)
        {
            foreach (var methodAction in selectedAction.UsedInMethods)
            {
                var usedAction = AllActionModels.FirstOrDefault(a=>a.Action.ActionId == methodAction.ActionId);
                
                if (usedAction != null)
                {
                    if (check)
                    {
                        // Checking both selects and locks the used method, so it cannot be
                        // unchecked by itself while a selected action depends on it.
                        usedAction.IsSelected = usedAction.Disabled = check;
                    }
                    else
                    {
                        // Unchecking only unlocks the method and leaves its IsSelected as it is.
                        if(!CheckForDisable(selectedAction, usedAction.Action))
                        {
                            usedAction.Disabled = false;
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Holds one group's name and the state of its header checkbox.
    /// </summary>
    private class ActionHeaderModel
    {
        public string ActionHeader { get; set; }
        public bool IsSelected { get; set; }
    }
}
