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
            // block. A null OrConstraint passes this check, but Add is then called on it, so the
            // list must already exist.
            if (IfAction.OrConstraint == null || IfAction.OrConstraint.Count == 0)
            {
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
