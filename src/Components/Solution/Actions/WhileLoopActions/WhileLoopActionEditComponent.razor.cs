/*
 * Code-behind for a while-loop action editor that makes sure at least one OR constraint group
 * exists and lets a group be removed.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.WhileLoopActions
{
    public partial class WhileLoopActionEditComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public WhileLoopAction WhileLoopAction { get; set; }

        protected override void OnParametersSet()
        {
            if (WhileLoopAction != null)
            {
                // A null or empty list gets one blank ConstraintsEditModel, so every parameter set
                // leaves at least one group to edit.
                if (WhileLoopAction.OrConstraint == null || !WhileLoopAction.OrConstraint.Any())
                {
                    WhileLoopAction.OrConstraint ??= new();
                    WhileLoopAction.OrConstraint.Add(new Pelvevan.Models.EditModel.CopyAction.ConstraintsEditModel());
                }
            }
        }

        private void HandleDelete(Pelvevan.Models.EditModel.CopyAction.ConstraintsEditModel constraint)
        {
            // Removing the last group leaves the list empty until the next parameter set adds a
            // blank one again.
            WhileLoopAction.OrConstraint.Remove(constraint);
            StateHasChanged();
        }
    }
}
