using Pelvevan.Models.Actions;
using Pelvevan.Models.ViewModels;

namespace Pelvevan.Services;

/// <summary>Helpers over a solution's actions.</summary>
public interface IActionService
{
    /// <summary>A deep copy of the action and the flow behind it (null for null).</summary>
    IAction CloneAction(IAction action);

    /// <summary>
    /// The groups the starting actions are listed under (user and event actions by their target
    /// controller, the others by their group name), the ungrouped ("") first.
    /// </summary>
    List<PelvevanComboBoxModel> GetActionsGroupNames(List<IAction> actions);
}
