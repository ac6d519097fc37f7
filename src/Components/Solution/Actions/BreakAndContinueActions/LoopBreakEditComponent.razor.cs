using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.BreakAndContinueActions;

/// <summary>
/// A break or continue step has no settings of its own; this shows the loop it acts on (the
/// innermost loop whose body leads to it) or warns that no loop does.
/// </summary>
public partial class LoopBreakEditComponent : PelvevanSolutionComponentBase
{
    [Parameter] public ILoopDependable LoopDependableAction { get; set; }

    [CascadingParameter(Name = "NodeGraphEditorState")] public NodeGraphEditState NodeGraphEditorState { get; set; }

    private List<IAction> EnclosingLoops { get; set; } = new();

    protected override void OnParametersSet()
    {
        var main = NodeGraphEditorState?.MainAction;
        EnclosingLoops = main == null
            ? new List<IAction>()
            : main.GetChildrenOfType<IAction>()
                .Where(x => x is LoopAction or WhileLoopAction)
                .Where(loop => Body(loop).Contains(LoopDependableAction))
                .ToList();
    }

    /// <summary>The actions run by the loop's body (its first exit), up to the loop itself.</summary>
    private static List<IAction> Body(IAction loop)
    {
        var body = new List<IAction>();
        var next = loop.Action;
        while (next != null && !ReferenceEquals(next, loop) && !body.Contains(next))
        {
            body.Add(next);
            next = next.Action;
        }
        return body;
    }
}
