namespace Pelvevan.Models.Actions;

/// <summary>Records that an action reads a variable (found by its id or its name).</summary>
public class VariableInUseLog
{
    public IAction Action { get; set; }

    public string VariableId { get; set; }

    public string VariableName { get; set; }
}

/// <summary>A variable's value while a flow runs (shown by the debugger).</summary>
public class ActionVariable
{
    public ActionVariableTypes? Type { get; set; }

    /// <summary>The value.</summary>
    public object Variable { get; set; }
}

/// <summary>Where a debugger breakpoint stands relative to its action.</summary>
public enum BreakpointPosition
{
    Before,
    After,
}
