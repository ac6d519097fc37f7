/*
 * Shows and closes an edit popup for one action in the node graph editor. It opens in response to
 * events raised on the cascaded NodeGraphEditState, or on first render when that state's one-shot
 * main-editor flag is set. Saving requires a non-empty action name. Closing hides the popup,
 * passes the action back to the parent, and asks the editor to redo its layout unless the popup
 * was opened as a sub-edit.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.AlertActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.BackgroundWorkerActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ConfirmActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.DataParserActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.DelayActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.DeleteEntityActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.DeleteEntityListActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.DownloadActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.EventActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ExportActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.GetEntityActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.GetEntityListActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.GetLookupActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.IfActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.InputActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.LoadActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.LoadingActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.LoopActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.MethodActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.MethodCallerActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.NavigationActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ReturnActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.SaveActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.SendMailActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.SetVariableActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ToastActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.UpdateActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.UpdateEntityFormActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.UpdateEntityListActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.UserActions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.WebServiceActions;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Actions.Graph;
using Pelvevan.Services;
using Syncfusion.Blazor.Popups;
using BreakAndContinueActions = Pelvevan.Blazor.Editor.Components.Solution.Actions.BreakAndContinueActions;
using CreateEntityActionEditComponent = Pelvevan.Blazor.Editor.Components.Solution.Actions.CreateEntityActions.CreateEntityActionEditComponent;
using CreateEntityFormActionEditPopup = Pelvevan.Blazor.Editor.Components.Solution.Actions.CreateEntityFormActions.CreateEntityFormActionEditPopup;
using InputActionEditPopup = Pelvevan.Blazor.Editor.Components.Solution.Actions.InputActions.InputActionEditPopup;
using SetVariableAction = Pelvevan.Models.Actions.SetVariableAction;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions;

public partial class ActionEditPopupComponent : PelvevanSolutionComponentBase
{
    [Inject]
    private IActionService actionService { get; set; } = null!;

    [Parameter]
    public IAction Action { get; set; }

    [Parameter]
    public EventCallback<IAction> OnCloseDialog { get; set; }

    [CascadingParameter(Name = "NodeGraphEditorState")]
    public Data.NodeGraphEditState NodeGraphEditState { get; set; }

    /// <summary>
    /// Renames the action, then refreshes the shared state's pass-on variables so they match the
    /// new name.
    /// </summary>
    private void RenameAction(string newName)
    {
        Action.SetName(newName);
        NodeGraphEditState.RefreshPassOnVariables();
    }

    private bool showEditPopup = false;
    private string error = "";
    /// <summary>
    /// Set only by the popup-open event, so an open triggered by OnEditCall keeps whatever value
    /// the last such event left.
    /// </summary>
    private bool isSubEditAction = false;

    protected override void OnInitialized()
    {
        NodeGraphEditState.OnEditCall += (id) =>
        {
            // The cast requires Action to implement INodeGraph; any other action type throws
            // InvalidCastException here.
            var thisAaction = (INodeGraph)Action;
            // Matches on the graph node Id, while the two handlers below match on ActionId
            // instead.
            if (id == thisAaction.Id)
            {
                showEditPopup = true;
                // These handlers can run outside a render, so the re-render is marshalled through
                // InvokeAsync to the component's dispatcher.
                InvokeAsync(StateHasChanged);
            }
        };

        NodeGraphEditState.OnActionEditPopupOpen += (id, subEditAction) =>
        {
            if (id == Action.ActionId)
            {
                isSubEditAction = subEditAction;
                showEditPopup = true;
                InvokeAsync(StateHasChanged);
            }
        };

        // Closing goes through ClosePopup, so the parent is notified just as when the user saves.
        NodeGraphEditState.OnActionEditPopupClose += (id) =>
        {
            if (id == Action.ActionId)
            {
                ClosePopup();
            }
        };
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
    }
    
    protected override void OnAfterRender(bool firstRender)
    {
        // Only the first render checks the flag, so parameter updates never reopen the popup.
        if (firstRender)
        {
            if (NodeGraphEditState.ShowMainActionEditor)
            {
                // Clearing the one-shot flag before opening means any instance that renders later
                // sees false and stays closed.
                NodeGraphEditState.ShowMainActionEditor = false;
                showEditPopup = true;
                // showEditPopup changed after rendering, so another render is needed for the popup
                // to appear.
                InvokeAsync(StateHasChanged);
            }
        }
    }

    private void Save()
    {
        // Clearing first drops any earlier message before the name is checked again.
        error = "";
        // A null or empty name leaves the popup open with the error shown; any other name closes
        // it.
        if (!string.IsNullOrEmpty(Action.Name))
        {
            ClosePopup();
        }
        else
        {
            error = "* Please enter name .";
        }
    }

    private void ClosePopup()
    {
        showEditPopup = false;
        // The callback is not awaited, so the layout step below runs without waiting for the
        // parent's handler.
        OnCloseDialog.InvokeAsync(Action);
        // Sub-edits skip the layout change and leave the editor's layout as it is.
        if (!isSubEditAction)
        {
            NodeGraphEditState.OnLayoutChange?.Invoke();
        }
    }
}
