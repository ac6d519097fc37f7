using Pelvevan.Core;

namespace Pelvevan.Models.Actions;

/// <summary>
/// One step of an action flow. Actions are chained: <see cref="Action"/> is the step that runs
/// next (branching actions also have a second exit, see <see cref="IDoubleExitAction"/>).
/// Actions are stored as JSON (Newtonsoft, with type names), so every implementation keeps
/// plain settable properties.
/// </summary>
public interface IAction
{
    string ActionId { get; set; }

    string Name { get; set; }

    /// <summary>The readable kind of the action ("Method Caller", "Toast" ...); the editor may set another.</summary>
    string DisplayName { get; set; }

    string Description { get; set; }

    /// <summary>Whether the action is ticked in a selection list (export, package); not stored.</summary>
    bool IsSelected { get; set; }

    /// <summary>The action that runs after this one.</summary>
    IAction Action { get; set; }

    List<ActionVariableMeta> IncomingVariableMeta { get; set; }

    List<ActionVariableMeta> IncomingCascadedVariablesMeta { get; set; }

    List<ActionVariableMeta> IncomingIndexVariablesMeta { get; set; }

    List<ActionVariableMeta> LocalVariablesMeta { get; set; }

    List<ActionVariableMeta> OutgoingCascadedVariablesMeta { get; set; }

    /// <summary>This action and every action reachable from it that is (or implements) T.</summary>
    IEnumerable<T> GetChildrenOfType<T>();

    /// <summary>Every action reachable from this one (this one not included).</summary>
    List<IAction> GetAllChildActions();

    /// <summary>All variables this action can read: incoming, cascaded, index and local ones.</summary>
    List<ActionVariableMeta> GetActionVariables(IAction upTo = null, bool includeLocal = true);

    /// <summary>Every variable meta of the whole flow from this action on.</summary>
    List<ActionVariableMeta> GetAllActionVariableMetas();

    /// <summary>Renames the action.</summary>
    void SetName(string name);

    /// <summary>The action of this flow with the given id (this one included), or null.</summary>
    IAction GetActionById(string actionId);

    /// <summary>Validates this action and all its children; one result per action.</summary>
    List<PelvevanActionResult> ValidateAll();
}
