using System.Collections.ObjectModel;
using Pelvevan.Core;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.Actions;

/// <summary>A button the user presses on a controller: starts a flow.</summary>
public class UserAction : BaseAction, IStartingAction, ICancelOnErrorAction
{
    public bool Published { get; set; }

    public bool CancelOnError { get; set; }

    public string GroupName { get; set; }

    /// <summary>The controller whose screen shows the button (empty: every controller).</summary>
    public string TargetController { get; set; }

    public PelvevanParameter DisplayLabel { get; set; } = new PelvevanParameter();

    public string ButtonStyle { get; set; }

    public ActionRunType ActionRunType { get; set; }

    public bool AllowBulk { get; set; }

    public bool AllowCancel { get; set; }

    public ConstraintsEditModel VisibleConstraints { get; set; }

    public ConstraintsEditModel EnableConstraints { get; set; }

    /// <summary>A method whose result decides whether the button shows.</summary>
    public MethodCallerAction VisibilityMethod { get; set; }

    /// <summary>A method whose result decides whether the button is enabled.</summary>
    public MethodCallerAction EnableMethod { get; set; }
}

/// <summary>A flow started by an event (an entity being created, updated, deleted, or an API call).</summary>
public class EventAction : BaseAction, IStartingAction, ICancelOnErrorAction
{
    public bool Published { get; set; }

    public bool CancelOnError { get; set; }

    public string GroupName { get; set; }

    public EventActionType EventType { get; set; }

    public string TargetController { get; set; }

    /// <summary>The flow runs when any of these constraint groups holds.</summary>
    public ObservableCollection<ConstraintsEditModel> OrConstraint { get; set; } = new();
}

/// <summary>A flow run by the server in the background, once or on a schedule.</summary>
public class BackgroundAction : BaseAction, IStartingAction, ICancelOnErrorAction
{
    public bool Published { get; set; }

    public bool CancelOnError { get; set; }

    public string GroupName { get; set; }

    /// <summary>The id of the user who created the action; the flow runs as that user.</summary>
    public string UserId { get; set; }

    public BackgroundWorkerType WorkerType { get; set; }

    public DateTime StartAt { get; set; }

    public DateTime? EndAt { get; set; }

    /// <summary>Repeat interval in <see cref="RecurrentType"/> units; 0 runs once.</summary>
    public int RecurrentValue { get; set; }

    public BackgroundWorkerRecurrentTypes RecurrentType { get; set; }

    /// <summary>How often a failed run is tried again; 0 is unlimited.</summary>
    public int NumberOfTries { get; set; }

    public override Errors Validate()
    {
        var errors = base.Validate();
        if (WorkerType == BackgroundWorkerType.Scheduled && EndAt.HasValue && EndAt.Value < StartAt)
        {
            errors.Add(NewError($"{Name}: the end time is before the start time.", ErrorType.Error));
        }
        return errors;
    }
}

/// <summary>A reusable flow that other flows call (see <see cref="MethodCallerAction"/>).</summary>
public class MethodAction : BaseAction, IStartingAction, ICancelOnErrorAction
{
    public bool Published { get; set; }

    public bool CancelOnError { get; set; }

    public string GroupName { get; set; }

    /// <summary>Whether the method shows something to the user (toast, input, navigation ...).</summary>
    public bool IsUserInteractive { get; set; }

    public bool EnableCache { get; set; }

    public TimeSpan CacheTime { get; set; }

    /// <summary>The variables a caller must give.</summary>
    public List<ActionVariableMeta> RequiredIncomingVariablesMeta { get; set; } = new();

    /// <summary>The variables the method hands back.</summary>
    public List<ActionVariableMeta> ReturnVariablesMeta { get; set; } = new();

    public override Errors Validate()
    {
        var errors = base.Validate();
        foreach (var variable in RequiredIncomingVariablesMeta.Concat(ReturnVariablesMeta))
        {
            if (string.IsNullOrWhiteSpace(variable.Name))
            {
                errors.Add(NewError($"{Name}: a variable has no name.", ErrorType.General));
            }
            if (variable.Type == null)
            {
                errors.Add(NewError($"{Name}: variable '{variable.Name}' has no type.", ErrorType.General));
            }
        }
        var duplicates = RequiredIncomingVariablesMeta.Where(v => !string.IsNullOrEmpty(v.Name))
            .GroupBy(v => v.Name).Where(g => g.Count() > 1).Select(g => g.Key);
        foreach (var name in duplicates)
        {
            errors.Add(NewError($"{Name}: variable '{name}' is declared twice.", ErrorType.Logic));
        }
        return errors;
    }
}

/// <summary>Sets a variable while the flow runs.</summary>
public class SetVariableAction : BaseAction
{
}
