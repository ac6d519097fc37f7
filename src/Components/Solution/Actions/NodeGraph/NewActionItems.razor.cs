using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.NodeGraph;

/// <summary>
/// The palette of the graph editor: every kind of action, dragged onto the canvas as a new
/// node. An empty graph first needs a starting action (user, event, background or method
/// action); after that the other kinds are offered.
/// </summary>
public partial class NewActionItems : PelvevanSolutionComponentBase
{
    private static readonly List<Type> ActionTypes = typeof(BaseAction).Assembly.GetTypes()
        .Where(t => typeof(BaseAction).IsAssignableFrom(t) && !t.IsAbstract && t.IsPublic && t.GetConstructor(Type.EmptyTypes) != null)
        .OrderBy(t => t.Name)
        .ToList();

    [CascadingParameter(Name = "NodeGraphEditorState")] public NodeGraphEditState State { get; set; }

    private IEnumerable<Type> AvailableTypes => State?.MainAction == null
        ? ActionTypes.Where(t => typeof(IStartingAction).IsAssignableFrom(t))
        : ActionTypes.Where(t => !typeof(IStartingAction).IsAssignableFrom(t));

    private static string DisplayName(Type type) => ((BaseAction)Activator.CreateInstance(type)!).DisplayName;

    private void StartDrag(Type type)
    {
        var action = (BaseAction)Activator.CreateInstance(type)!;
        State.StartDrag(action, NodeGraphDragMode.NewItem);
    }

    private void EndDrag() => State.EndDrag();
}
