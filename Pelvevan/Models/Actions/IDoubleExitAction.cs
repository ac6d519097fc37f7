namespace Pelvevan.Models.Actions;

/// <summary>
/// An action with two exits: <see cref="IAction.Action"/> (if: the condition holds; confirm: confirmed;
/// loops: the body) and <see cref="SecondAction"/> (else; discarded; after the loop).
/// </summary>
public interface IDoubleExitAction : IAction
{
    IAction SecondAction { get; set; }
}

/// <summary>An action that starts a flow (user, event, background and method actions).</summary>
public interface IStartingAction : IAction
{
    /// <summary>The group the action is listed under in the editor.</summary>
    string GroupName { get; set; }
}

/// <summary>An action whose flow may stop when one of its steps fails.</summary>
public interface ICancelOnErrorAction : IAction
{
    bool CancelOnError { get; set; }
}

/// <summary>An action that only makes sense inside a loop body (break, continue).</summary>
public interface ILoopDependable : IAction
{
}
