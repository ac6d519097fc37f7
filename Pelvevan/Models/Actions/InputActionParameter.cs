namespace Pelvevan.Models.Actions;

/// <summary>One value an input action asks the user for.</summary>
public class InputActionParameter
{
}

/// <summary>Where the choices of an input field come from, and the variable the answer goes to.</summary>
public class SourceBaseSettings
{
    /// <summary>The id of the variable (ActionVariableMeta.ID) the answer is written to.</summary>
    public string TargetVariable { get; set; }
}

/// <summary>How a method's result is cached (see MethodAction.EnableCache).</summary>
public enum CachingType
{
    Application,
    User,
    Session,
}

/// <summary>A text variable set by a set-variable action, built from its operators.</summary>
public class SetTextVariableItem
{
    public List<SetTextVariableOperator> Operators { get; set; } = new();
}

/// <summary>One step that builds a text variable (append, replace ...) with its value.</summary>
public class SetTextVariableOperator
{
    public string Operator { get; set; }

    public string Value { get; set; }
}
