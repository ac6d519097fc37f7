/*
 * Edits a graph of action nodes and drives step-through debugging of it. OnParametersSet builds a
 * NodeGraphEditState and an ActionDebugHandler when the parent passes none.
 * InitiateNodeGraphEditState then wires the state's drag, drop, removal and layout events and the
 * debugger's events to re-rendering and to JavaScript line-drawing functions. Stepping into a
 * sub-action replaces both fields with child objects that point back to their parents, and
 * stepping out restores the parents. A dropped item either becomes the main action or joins the
 * node list under a generated unique name.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Actions.Graph;
using Pelvevan.Services;
using System.Linq;
namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.NodeGraph;
public partial class GraphEditorComponent : PelvevanSolutionComponentBase, IDisposable
{
    [Inject]
    private IUserService userService { get; set; } = null!;
    [Inject]
    private IServiceProvider serviceProvider { get; set; } = null!;
    [Inject]
    private IActionService actionService { get; set; } = null!;
    [Parameter]
    public bool SubActionDebugging { get; set; } = false;
    [Parameter]
    public IAction Action { get; set; } = null!;
    [Parameter]
    public NodeGraphEditState NodeGraphEditorState { get; set; } = null!;
    [Parameter]
    public ActionDebugHandler ActionDebugHandler { get; set; } = null!;
    [Parameter]
    public EventCallback<IAction> OnMainActionSelection { get; set; }
    [Parameter]
    public string? PopupActionId { get; set; } = null;
    [Inject]
    private IJSRuntime jsRunTime { get; set; } = null!;
    /// <summary>
    /// Set true once the event wiring is done, so later parameter sets do not wire the same state
    /// again.
    /// </summary>
    private bool isInitiated = false;
    /// <summary>
    /// InitiateNodeGraphEditState resets this to false, so the render after a graph swap calls
    /// initDrag again for the new graph.
    /// </summary>
    private bool isDragInitiated = false;
    private bool isDebugStarted = false;
    private bool isDebugging = false;
    private bool isReloading = false; // flag to track if reloading
    /// <summary>
    /// Holds the cancellation source from the most recent breakpoint, step-into or step-out event;
    /// Dispose cancels it.
    /// </summary>
    private CancellationTokenSource? cancellationTokenSource;

    protected override void OnParametersSet()
    {
       // Objects passed in by a parent are kept; the component only builds its own from Action
       // when they are absent.
       if(NodeGraphEditorState is null)
            NodeGraphEditorState = new NodeGraphEditState(Action, jsRunTime);
       if(ActionDebugHandler is null)
            ActionDebugHandler = new ActionDebugHandler(NodeGraphEditorState.MainAction as IAction, serviceProvider, Solution);
       // Wiring waits until a main action exists, so a graph started empty is wired on a later
       // parameter set after one is chosen.
       if (NodeGraphEditorState.MainAction != null && isInitiated == false)
            InitiateNodeGraphEditState();
    }
    private void InitiateNodeGraphEditState()
    {
        bool showMainActionEditor = false;
        if (NodeGraphEditorState != null)
            showMainActionEditor = NodeGraphEditorState.ShowMainActionEditor;
        NodeGraphEditorState.ShowMainActionEditor = showMainActionEditor;
        if (Action != null)
        {
            if (NodeGraphEditorState.MainAction != null)
                NodeGraphEditorState.Nodes = NodeGraphEditorState.MainAction.GetChildrenOfType<INodeGraph>().ToList();
            // Step-into calls this method again after swapping the fields, so these handlers are
            // then attached to the child state and child debug handler.
            NodeGraphEditorState.OnDrag += async () =>
            {
                // Only items dragged in as new get a trailing link point; a JSException is
                // swallowed so dragging carries on.
                if (NodeGraphEditorState.DragMode == NodeGraphDragMode.NewItem) //js script nodegraph.js
                {
                    try
                    {
                        await jsRunTime.InvokeVoidAsync("SetTrailingPoint", NodeGraphEditorState.DraggedItem.Id, NodeGraphEditorState.DragMode.ToString());//draw new links in nodegraph.js
                        await InvokeAsync(StateHasChanged);
                    }
                    catch (JSException)
                    {
                    }
                }

            };

            NodeGraphEditorState.OnDrop += async () =>
            {
                try
                {
                    await jsRunTime.InvokeVoidAsync("RemoveTrailingPoint"); //draw new links in nodegraph.js
                    await InvokeAsync(StateHasChanged);

                }
                catch (JSException)
                {
                }
            };
            NodeGraphEditorState.OnRelationRemoved += async () =>
            {
               await InvokeAsync(StateHasChanged);
            };
            NodeGraphEditorState.OnNodeRemove += async () =>
            {
               await InvokeAsync(StateHasChanged);
            };
             // The layout is cleared in the browser, rendered once with isReloading true and again
             // 100 ms later with it false.
             NodeGraphEditorState.OnLayoutChange += async () =>
            {
                NodeGraphEditorState.NodesNeedRedrawing();
                await jsRunTime.InvokeVoidAsync("removeLines");

                isReloading = true;
                await InvokeAsync(StateHasChanged);
                await Task.Delay(100); // Ensure DOM updates
                isReloading = false;
                await InvokeAsync(StateHasChanged);
            };

            ActionDebugHandler.OnDebugStatusChange += async () =>
            {
                await InvokeAsync(StateHasChanged);
                try
                {
                    await jsRunTime.InvokeVoidAsync("redrawLines");
                }
                catch (Exception)
                {
                }
            };
            // A breakpoint hit on this handler only records its cancellation source; the status
            // event drives re-rendering.
            ActionDebugHandler.OnBreakpointHit += (action, breakpoint, ct) =>
            {
                cancellationTokenSource = ct;
            };
            // Builds a child debug handler around subActionHandler, already running and parented
            // to the current one, and a child graph state parented to the current state. It makes
            // both current and rewires them before signalling the debugger.
            ActionDebugHandler.OnStepIntoInitated += async (action, subActionHandler, taskCompletion, ct) =>
            {
                cancellationTokenSource = ct;
                var subActionDebugHandler = new ActionDebugHandler(action, serviceProvider, Solution, subActionHandler)
                {
                    ActionRunning = true,
                    Parent = ActionDebugHandler
                };
                ActionDebugHandler = subActionDebugHandler;

                var subNodeGraphEditState = new NodeGraphEditState(action, jsRunTime) { ParentGraph = NodeGraphEditorState };
                NodeGraphEditorState = subNodeGraphEditState;
                _ = jsRunTime.InvokeVoidAsync("removeLines");
                NodeGraphEditorState.NodesNeedRedrawing();
                InitiateNodeGraphEditState();
                // Forwards the sub-action's breakpoint into the child handler's fields and raises
                // its status and breakpoint events, which the handlers just wired turn into a
                // re-render.
                subActionHandler.OnBreakpointHit += (action, breakpointPosition, taskSource, ct) =>
                {
                    cancellationTokenSource = ct;
                    subActionDebugHandler.DebuggingAction = action;
                    subActionDebugHandler.BreakpointPosition = breakpointPosition;
                    subActionDebugHandler.TaskCompletionSource = taskSource;
                    subActionDebugHandler.BreakPointActive = true;
                    subActionDebugHandler.OnDebugStatusChange?.Invoke();
                    subActionDebugHandler.OnBreakpointHit?.Invoke(action, breakpointPosition, ct);
                };
                await InvokeAsync(StateHasChanged);
                // Completing only after the render lets the waiting debugger resume once the
                // sub-graph is on screen.
                taskCompletion.TrySetResult(true);
            };

            // Restores the parent state and handler through the references set at step-into; the
            // null-forgiving reads assume a step-into came first.
            ActionDebugHandler.OnStepOut += async (stepOutTc, ct) =>
            {
                cancellationTokenSource = ct;
                await jsRunTime.InvokeVoidAsync("removeLines");
                NodeGraphEditorState = NodeGraphEditorState.ParentGraph!;
                NodeGraphEditorState.NodesNeedRedrawing();
                ActionDebugHandler = ActionDebugHandler.Parent!;
                
                await InvokeAsync(StateHasChanged);
                stepOutTc.TrySetResult(true);
            };
            ActionDebugHandler.OnActionFinished += async () =>
            {
                // Reads the field, so it clears whichever handler is current when the run
                // finishes, which may be a child after a step-into.
                ActionDebugHandler.DebuggingAction = null;
                await InvokeAsync(StateHasChanged);
            };

            isDragInitiated = false;
            isInitiated = true;
        }
    }
    
    /// <summary>
    /// Runs after every render and calls initDrag while isDragInitiated is false; the call is not
    /// awaited.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        if (isDragInitiated == false)
        {
            try
            {
                jsRunTime.InvokeVoidAsync("initDrag");
                isDragInitiated = true;
            }
            catch (Exception)
            {
            }
        }
        // Opens the popup once for the component's lifetime, at the first render where
        // PopupActionId is set.
        if (!string.IsNullOrEmpty(PopupActionId) && !popupInitiated)
        {
            NodeGraphEditorState.OpenActionEditPopup(PopupActionId, false);
            popupInitiated = true;
        }
    }
    /// <summary>
    /// Handles only drops of new items; moves of existing nodes are left alone.
    /// </summary>
    private async Task OnDrop(DragEventArgs args)
    {
        if (NodeGraphEditorState!.DragMode == NodeGraphDragMode.NewItem)
        {
            if (NodeGraphEditorState.DraggedItem is BackgroundAction bgAction)
            {
                // Background actions are stamped with the logged-in user's id.
                bgAction.UserId = userService!._loggedInUser.LoggedInUserID.ToString();
            }
            INodeGraph newItem = NodeGraphEditorState.DraggedItem!;
            newItem.Position.Position = "absolute";
            // Places the node at the drop point; ClientY 80 and ClientX 120 give Top "80px" and
            // Left "120px".
            newItem.Position.Top = args.ClientY.ToString() + "px";
            newItem.Position.Left = args.ClientX.ToString() + "px";

            // A starting action dropped on a graph with no main action becomes the main action,
            // and the parent is told through OnMainActionSelection.
            if (NodeGraphEditorState.MainAction == null && NodeGraphEditorState.DraggedItem is IStartingAction) //and starting action
            {
                NodeGraphEditorState.ShowMainActionEditor = true;
                NodeGraphEditorState.MainAction = NodeGraphEditorState.DraggedItem;
                await OnMainActionSelection.InvokeAsync(NodeGraphEditorState.DraggedItem as IAction);
            }
            else
            {
                // Starting actions dropped when a main action exists keep their name but are still
                // added to the node list.
                if (!(NodeGraphEditorState.DraggedItem is IStartingAction))
                {
                    CreateBasicName(NodeGraphEditorState.DraggedItem);
                }
                NodeGraphEditorState.Nodes.Add(NodeGraphEditorState.DraggedItem!);


            }
        }
    }
    private bool popupInitiated = false;

    /// <summary>
    /// Name is "new" plus DisplayName with spaces removed, e.g. "Send Mail" gives "newSendMail".
    /// </summary>
    private void CreateBasicName(INodeGraph actionGraph)
    {
        var action = actionGraph as IAction;
        actionGraph.Name = "new" + action!.DisplayName;
        // Remove any spaces from the resulting name
        actionGraph.Name = actionGraph.Name.Replace(" ", "");
        int nameCounter = 1;
        // The list is scanned once, so a name only clashes with items after the current one. With
        // newSendMail then newSendMail1, the first match gives newSendMail1 and the second trims
        // the 1 and appends 2, ending at newSendMail2.
        foreach (var item in NodeGraphEditorState!.Nodes)
        {
            if (!string.IsNullOrEmpty(actionGraph.Name) && item.Name == actionGraph.Name)
            {
                if (nameCounter > 1)
                    actionGraph.Name = actionGraph.Name.Trim().Remove(actionGraph.Name.Length - 1);
                actionGraph!.Name += $"{nameCounter}";
                nameCounter++;
            }
        }     
    }

    void IDisposable.Dispose()
    {
        // Cancels only when a source was recorded and not already cancelled.
        if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
        {
            cancellationTokenSource.Cancel();
        }
    }
}
