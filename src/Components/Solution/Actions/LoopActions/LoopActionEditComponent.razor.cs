using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.LoopActions;

/// <summary>
/// Edits a loop: the list variable it walks through (LoopTarget holds the variable's ID) and
/// the optional conditions an item must meet to be handled.
/// </summary>
public partial class LoopActionEditComponent : PelvevanSolutionComponentBase
{
    [Parameter] public LoopAction LoopAction { get; set; } = null!;

    protected override void OnParametersSet()
    {
        LoopAction.OrConstraint ??= new();
    }
}
