using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Core;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.Actions;

/// <summary>Calls a <see cref="MethodAction"/> with arguments and receives its return values.</summary>
public class MethodCallerAction : BaseAction
{
    /// <summary>The ActionId of the called method.</summary>
    [XmlAttribute(AttributeName = "methodId")]
    public string MethodId { get; set; }

    /// <summary>The called method's name, kept for display.</summary>
    [XmlAttribute(AttributeName = "methodName")]
    public string MethodName { get; set; }

    /// <summary>Where the debugger stops at this call, when a breakpoint is set.</summary>
    public BreakpointPosition? BreakpointPosition { get; set; }

    /// <summary>Whether a chosen method decides (a state button's Method choice, a condition); a new
    /// caller starts inactive, as the state buttons expect.</summary>
    [XmlAttribute(AttributeName = "isActive")]
    public bool IsActive { get; set; }

    /// <summary>The method's arguments, one per required variable of the method.</summary>
    [XmlArrayItem(ElementName = "Parameter")]
    public List<ActionVariableDynamicMeta> RequiredParameters { get; set; } = new();

    /// <summary>The variables the method hands back to this flow.</summary>
    [XmlArrayItem(ElementName = "Parameter")]
    public List<ActionVariableMeta> ReturnParameters { get; set; } = new();

    // Unset or empty values are left out of the XML and JSON.
    public bool ShouldSerializeBreakpointPosition() => BreakpointPosition.HasValue;

    public bool ShouldSerializeRequiredParameters() => RequiredParameters?.Count > 0;

    public bool ShouldSerializeReturnParameters() => ReturnParameters?.Count > 0;

    public override Errors Validate()
    {
        var errors = base.Validate();
        if (IsActive && string.IsNullOrEmpty(MethodId))
        {
            errors.Add(NewError($"{Name}: no method is selected.", ErrorType.Error));
        }
        return errors;
    }
}

/// <summary>Ends a method and hands its return values back to the caller.</summary>
public class ReturnAction : BaseAction
{
    public List<ActionVariableDynamicMeta> ReturnParameters { get; set; } = new();
}

/// <summary>Branches: <see cref="IAction.Action"/> runs when a constraint group holds, <see cref="SecondAction"/> otherwise.</summary>
public class IfAction : BaseAction, IDoubleExitAction
{
    [XmlIgnore]
    public IAction SecondAction { get; set; }

    public ObservableCollection<ConstraintsEditModel> OrConstraint { get; set; } = new();
}

/// <summary>
/// Repeats its body while a constraint group holds: the body is the chain that starts at
/// <see cref="IAction.Action"/> (it ends with no next action; the loop runs it again), then the
/// flow goes on with <see cref="SecondAction"/>.
/// </summary>
public class WhileLoopAction : BaseAction, IDoubleExitAction
{
    [XmlIgnore]
    public IAction SecondAction { get; set; }

    public ObservableCollection<ConstraintsEditModel> OrConstraint { get; set; } = new();
}

/// <summary>
/// Runs its body for each item of a list variable: the body is the chain that starts at
/// <see cref="IAction.Action"/> (it ends with no next action), then the flow goes on with
/// <see cref="SecondAction"/>.
/// </summary>
public class LoopAction : BaseAction, IDoubleExitAction
{
    [XmlIgnore]
    public IAction SecondAction { get; set; }

    /// <summary>The id of the list variable the loop walks.</summary>
    public string LoopTarget { get; set; }

    /// <summary>Only items for which a constraint group holds are visited.</summary>
    public ObservableCollection<ConstraintsEditModel> OrConstraint { get; set; } = new();
}

/// <summary>Waits a number of seconds.</summary>
public class DelayAction : BaseAction
{
    public int Seconds { get; set; }
}

/// <summary>Asks the user to confirm (an alert with two buttons): <see cref="IAction.Action"/> runs on confirm, <see cref="SecondAction"/> on discard.</summary>
public class ConfirmAction : AlertAction, IDoubleExitAction
{
    [XmlIgnore]
    public IAction SecondAction { get; set; }

    public string ConfirmButtonStyle { get; set; }

    public string DiscardButtonStyle { get; set; }
}
