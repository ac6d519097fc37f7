using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.CopyAction;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    /// <summary>
    /// Edits the constraints of an action against its business entity: the where condition of the
    /// entity list actions, or the visibility / enable condition of a user action
    /// (IsVisibleConstraint). A missing constraint set is created on first show.
    /// </summary>
    public partial class ActionConstraintComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public IAction Action { get; set; }

        [Parameter] public bool IsVisibleConstraint { get; set; }

        [Parameter] public BusinessEntityEditModel SelectedBSE { get; set; }

        private ConstraintsEditModel Constraints { get; set; }

        private string Title => Action is UserAction
            ? (IsVisibleConstraint ? "Visible condition" : "Enable condition")
            : "Where condition";

        protected override void OnParametersSet()
        {
            Constraints = Action switch
            {
                UserAction user when IsVisibleConstraint => user.VisibleConstraints ??= NewConstraints(),
                UserAction user => user.EnableConstraints ??= NewConstraints(),
                GetEntityListAction getList => getList.WhereConstraints ??= NewConstraints(),
                UpdateEntityListAction updateList => updateList.WhereConstraints ??= NewConstraints(),
                DeleteEntityListAction deleteList => deleteList.WhereConstraints ??= NewConstraints(),
                GetEntityAction get => get.WhereConstraints ??= NewConstraints(),
                _ => null
            };
        }

        private static ConstraintsEditModel NewConstraints() => new() { Constraint = new() };

        /// <summary>Deleting the condition empties it; the set itself stays on the action.</summary>
        private void ClearConstraints()
        {
            Constraints?.Constraint?.Clear();
            StateHasChanged();
        }
    }
}
