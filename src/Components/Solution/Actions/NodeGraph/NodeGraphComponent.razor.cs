using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Actions.Graph;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.NodeGraph;

/// <summary>
/// One action on the graph canvas (markup contract of nodeGraph.js): the node element carries
/// the node id, its input port "{id}-in", and its exits "{id}-out" / "{id}-out-second" with
/// data-target naming the linked action. Dragging an exit onto another node's input links them;
/// clicking a linked exit unlinks it. The node's place is saved after it was dragged.
/// </summary>
public partial class NodeGraphComponent : PelvevanSolutionComponentBase
{
    [Inject] private IJSRuntime jsRuntime { get; set; } = null!;

    [Parameter] public INodeGraph NodeGraph { get; set; }

    [CascadingParameter(Name = "NodeGraphEditorState")] public NodeGraphEditState State { get; set; }

    private IAction Action => NodeGraph as IAction;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // A node dropped after the graph was first drawn also has to become draggable;
            // initDrag (nodeGraph.js) sets up every node again and redraws the links.
            try { await jsRuntime.InvokeVoidAsync("initDrag"); }
            catch (JSException) { }
        }
        else if (State?.RedrawNeeded == true)
        {
            await State.RedrawLines();
        }
    }

    private void StartLink(NodeGraphDragMode mode)
    {
        if (NodeGraph is BaseAction action) State?.StartDrag(action, mode);
    }

    private void EndLink() => State?.EndDrag();

    /// <summary>A link dragged from another node's exit ends on this node.</summary>
    private async Task DropOnInput()
    {
        if (State?.DraggedItem is not IAction source || Action == null || ReferenceEquals(source, Action)) return;
        switch (State.DragMode)
        {
            case NodeGraphDragMode.Output:
                source.Action = Action;
                break;
            case NodeGraphDragMode.OutputSecond when source is IDoubleExitAction doubleExit:
                doubleExit.SecondAction = Action;
                break;
            default:
                return;
        }
        State.EndDrag();
        State.RefreshPassOnVariables();
        State.OnLayoutChange?.Invoke();
        await State.RedrawLines();
    }

    private async Task Unlink(NodeGraphDragMode mode)
    {
        if (Action == null) return;
        if (mode == NodeGraphDragMode.Output && Action.Action != null) Action.Action = null;
        else if (mode == NodeGraphDragMode.OutputSecond && Action is IDoubleExitAction doubleExit && doubleExit.SecondAction != null) doubleExit.SecondAction = null;
        else return;
        State?.OnRelationRemoved?.Invoke();
        if (State != null) await State.RedrawLines();
    }

    private async Task Remove()
    {
        State?.RemoveNode(NodeGraph);
        if (State != null) await State.RedrawLines();
    }

    /// <summary>Reads back the place jQuery UI moved the node to.</summary>
    private async Task SavePosition()
    {
        try
        {
            var position = await jsRuntime.InvokeAsync<NodePosition>("getNodePosition", NodeGraph.Id);
            if (position == null) return;
            NodeGraph.Position ??= new GraphPosition();
            NodeGraph.Position.Top = position.Top;
            NodeGraph.Position.Left = position.Left;
        }
        catch (JSException)
        {
        }
    }

    private sealed class NodePosition
    {
        public string Top { get; set; }
        public string Left { get; set; }
    }
}
