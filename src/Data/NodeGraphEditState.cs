using Microsoft.JSInterop;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Actions.Graph;

namespace Pelvevan.Blazor.Editor.Data
{
    /// <summary>
    /// The shared state of one action graph editor (cascaded as "NodeGraphEditorState"): the main
    /// action, the nodes on the canvas, the item being dragged, and the events the graph's
    /// components raise to each other. Stepping into a sub-flow while debugging creates a child
    /// state whose ParentGraph points back here.
    /// </summary>
    public class NodeGraphEditState
    {
        private readonly IJSRuntime jsRuntime;

        public NodeGraphEditState(IAction action, IJSRuntime jsRuntime)
        {
            this.jsRuntime = jsRuntime;
            MainAction = action as BaseAction;
        }

        /// <summary>The starting action of the flow; null until one is dropped on an empty graph.</summary>
        public BaseAction? MainAction { get; set; }

        public List<INodeGraph> Nodes { get; set; } = new();

        /// <summary>The palette item or node being dragged, and from which port.</summary>
        public BaseAction? DraggedItem { get; set; }

        public NodeGraphDragMode DragMode { get; set; }

        public NodeGraphEditState? ParentGraph { get; set; }

        /// <summary>One-shot: the next action edit popup to render opens itself.</summary>
        public bool ShowMainActionEditor { get; set; }

        /// <summary>Id of the node and of the error whose message is shown on hover.</summary>
        public string? HoveredActionId { get; private set; }
        public string? HoveredErrorId { get; private set; }

        /// <summary>Set by NodesNeedRedrawing; the node components redraw their links once and clear it.</summary>
        public bool RedrawNeeded { get; set; }

        public Action? OnDrag { get; set; }
        public Action? OnDrop { get; set; }
        public Action? OnRelationRemoved { get; set; }
        public Action? OnNodeRemove { get; set; }
        public Action? OnLayoutChange { get; set; }
        public Action? OnHoverChange { get; set; }

        /// <summary>Asks the node with this graph id to open its edit popup.</summary>
        public Action<string>? OnEditCall { get; set; }

        /// <summary>Opens the edit popup of the action with this ActionId (second argument: opened from another editor).</summary>
        public Action<string, bool>? OnActionEditPopupOpen { get; set; }

        public Action<string>? OnActionEditPopupClose { get; set; }

        /// <summary>Raised when an editor asks the action with this ActionId to be saved before leaving it.</summary>
        public Action<string>? OnActionSave { get; set; }

        public void StartDrag(BaseAction item, NodeGraphDragMode mode)
        {
            DraggedItem = item;
            DragMode = mode;
            OnDrag?.Invoke();
        }

        public void EndDrag()
        {
            OnDrop?.Invoke();
            DraggedItem = null;
        }

        public void OpenActionEditPopup(string actionId, bool subEditAction) => OnActionEditPopupOpen?.Invoke(actionId, subEditAction);

        public void SaveAction(string actionId) => OnActionSave?.Invoke(actionId);

        public void NodesNeedRedrawing() => RedrawNeeded = true;

        /// <summary>
        /// Removes a node from the canvas, and every link from another node to it.
        /// </summary>
        public void RemoveNode(INodeGraph node)
        {
            Nodes.Remove(node);
            foreach (var action in Nodes.OfType<IAction>().Where(x => x.Action == node as IAction))
            {
                action.Action = null;
            }
            OnNodeRemove?.Invoke();
        }

        /// <summary>
        /// After an action was renamed, the variables that name it as their source carry the new name.
        /// </summary>
        public void RefreshPassOnVariables()
        {
            if (MainAction is null) return;
            var actions = MainAction.GetChildrenOfType<IAction>().Concat(Nodes.OfType<IAction>()).Distinct().ToList();
            var names = actions.Where(x => !string.IsNullOrEmpty(x.ActionId)).GroupBy(x => x.ActionId).ToDictionary(x => x.Key, x => x.First().Name);
            foreach (var meta in actions.SelectMany(x => x.GetAllActionVariableMetas()))
            {
                if (!string.IsNullOrEmpty(meta.SourceActionId) && names.TryGetValue(meta.SourceActionId, out var name))
                {
                    meta.SourceAction = name;
                }
            }
        }

        public Task MouseOverError(IAction action, string errorId)
        {
            HoveredActionId = action?.ActionId;
            HoveredErrorId = errorId;
            OnHoverChange?.Invoke();
            return Task.CompletedTask;
        }

        public Task MouseLeaveNode(IAction action)
        {
            if (action?.ActionId == HoveredActionId)
            {
                HoveredActionId = null;
                HoveredErrorId = null;
                OnHoverChange?.Invoke();
            }
            return Task.CompletedTask;
        }

        /// <summary>Redraws the links between the nodes (nodeGraph.js).</summary>
        public async Task RedrawLines()
        {
            try { await jsRuntime.InvokeVoidAsync("redrawLines"); }
            catch (JSException) { }
            RedrawNeeded = false;
        }
    }
}
