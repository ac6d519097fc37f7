using Microsoft.AspNetCore.Components;
using Pelvevan.Core;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.CopyAction;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.IfActions;

public partial class IfActionEditComponent : PelvevanSolutionComponentBase
{
    [Parameter]
    public IfAction IfAction { get; set; }
    protected override void OnParametersSet()
    {
        if (IfAction is not null)
        {
            // Makes sure at least one "or" group exists so the editor always shows a condition
            // block. A null OrConstraint is replaced with a new list before the group is added.
            if (IfAction.OrConstraint == null || IfAction.OrConstraint.Count == 0)
            {
                IfAction.OrConstraint ??= new();
                IfAction.OrConstraint.Add(new ConstraintsEditModel());
            }
        }
    }

    /// <summary>
    /// Removing the last group leaves the list empty, and no group is added back until parameters
    /// are set again.
    /// </summary>
    void HandleDelete(ConstraintsEditModel constraint)
    {
        IfAction.OrConstraint.Remove(constraint);
        StateHasChanged();
    }
}
