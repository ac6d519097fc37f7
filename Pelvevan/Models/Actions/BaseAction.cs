using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Pelvevan.Core;
using Pelvevan.Models.Actions.Graph;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Models.Actions;

/// <summary>
/// The common part of every action: identity, the chain to the next action, the variable metas
/// and the graph node data. Walks the flow for the editor (children, variables, validation).
/// </summary>
public class BaseAction : BaseComponentEditModel, IAction, INodeGraph
{
    [XmlAttribute(AttributeName = "actionId")]
    public string ActionId { get; set; } = Guid.NewGuid().ToString();

    [XmlAttribute(AttributeName = "name")]
    public string Name { get; set; }

    [XmlAttribute(AttributeName = "description")]
    public string Description { get; set; }

    /// <summary>The graph node id is the action id.</summary>
    [JsonIgnore]
    public string Id => ActionId;

    private string displayName;

    /// <summary>
    /// The name set by the editor, else the type name split into words without the "Action"
    /// suffix ("MethodCallerAction" gives "Method Caller").
    /// </summary>
    [JsonIgnore]
    [XmlIgnore]
    public virtual string DisplayName
    {
        get
        {
            if (displayName != null) return displayName;
            var typeName = GetType().Name;
            if (typeName.EndsWith("Action", StringComparison.Ordinal) && typeName.Length > "Action".Length)
            {
                typeName = typeName[..^"Action".Length];
            }
            return Regex.Replace(typeName, "(?<=[a-z0-9])(?=[A-Z])", " ");
        }
        set => displayName = value;
    }

    /// <summary>Not part of the XML shape (an interface); a method caller kept in the solution XML has no chain.</summary>
    [XmlIgnore]
    public IAction Action { get; set; }

    [XmlIgnore]
    public GraphPosition Position { get; set; } = new GraphPosition();

    /// <summary>Whether the action is ticked in a selection list (export, package); not stored.</summary>
    [JsonIgnore]
    [XmlIgnore]
    public bool IsSelected { get; set; }

    public List<ActionVariableMeta> IncomingVariableMeta { get; set; } = new();

    public List<ActionVariableMeta> IncomingCascadedVariablesMeta { get; set; } = new();

    public List<ActionVariableMeta> IncomingIndexVariablesMeta { get; set; } = new();

    public List<ActionVariableMeta> LocalVariablesMeta { get; set; } = new();

    public List<ActionVariableMeta> OutgoingCascadedVariablesMeta { get; set; } = new();

    // Empty variable lists are left out of the XML and JSON (they come back empty).
    public bool ShouldSerializeIncomingVariableMeta() => IncomingVariableMeta?.Count > 0;

    public bool ShouldSerializeIncomingCascadedVariablesMeta() => IncomingCascadedVariablesMeta?.Count > 0;

    public bool ShouldSerializeIncomingIndexVariablesMeta() => IncomingIndexVariablesMeta?.Count > 0;

    public bool ShouldSerializeLocalVariablesMeta() => LocalVariablesMeta?.Count > 0;

    public bool ShouldSerializeOutgoingCascadedVariablesMeta() => OutgoingCascadedVariablesMeta?.Count > 0;

    /// <summary>The actions that follow this one directly (the next action, and the second exit of a branching action).</summary>
    protected virtual IEnumerable<IAction> GetDirectChildren()
    {
        if (Action != null)
        {
            yield return Action;
        }
        if (this is IDoubleExitAction doubleExit && doubleExit.SecondAction != null)
        {
            yield return doubleExit.SecondAction;
        }
    }

    private static IEnumerable<IAction> DirectChildrenOf(IAction action)
    {
        if (action is BaseAction baseAction)
        {
            return baseAction.GetDirectChildren();
        }
        var children = new List<IAction>();
        if (action.Action != null)
        {
            children.Add(action.Action);
        }
        if (action is IDoubleExitAction doubleExit && doubleExit.SecondAction != null)
        {
            children.Add(doubleExit.SecondAction);
        }
        return children;
    }

    /// <summary>This action and every action reachable from it, each once, depth first.</summary>
    private List<IAction> Flow()
    {
        var result = new List<IAction>();
        var seen = new HashSet<IAction>(ReferenceEqualityComparer.Instance);
        var stack = new Stack<IAction>();
        stack.Push(this);
        while (stack.Count > 0)
        {
            var current = stack.Pop();
            if (current == null || !seen.Add(current))
            {
                continue;
            }
            result.Add(current);
            foreach (var child in DirectChildrenOf(current).Reverse())
            {
                stack.Push(child);
            }
        }
        return result;
    }

    public IEnumerable<T> GetChildrenOfType<T>() => Flow().OfType<T>().ToList();

    public List<IAction> GetAllChildActions() => Flow().Skip(1).ToList();

    /// <summary>
    /// The variables this action can read: what it receives (incoming, cascaded, index), its local
    /// variables and the variables that the actions before <paramref name="upTo"/> hand on. The
    /// result holds each variable id once.
    /// </summary>
    public List<ActionVariableMeta> GetActionVariables(IAction upTo = null, bool includeLocal = true)
    {
        var result = new List<ActionVariableMeta>();
        result.AddRange(IncomingVariableMeta ?? new());
        result.AddRange(IncomingCascadedVariablesMeta ?? new());
        result.AddRange(IncomingIndexVariablesMeta ?? new());
        if (includeLocal)
        {
            result.AddRange(LocalVariablesMeta ?? new());
        }
        if (upTo != null)
        {
            // The variables handed on by the steps that run before upTo in this flow.
            foreach (var action in Flow())
            {
                if (ReferenceEquals(action, upTo) || action.ActionId == upTo.ActionId)
                {
                    break;
                }
                result.AddRange(action.OutgoingCascadedVariablesMeta ?? new());
            }
        }
        return result.Where(v => v != null).GroupBy(v => v.ID ?? v.Name).Select(g => g.First()).ToList();
    }

    /// <summary>Every variable meta that the flow from this action on declares, receives or hands on.</summary>
    public List<ActionVariableMeta> GetAllActionVariableMetas()
    {
        var result = new List<ActionVariableMeta>();
        foreach (var action in Flow())
        {
            result.AddRange(action.IncomingVariableMeta ?? new());
            result.AddRange(action.IncomingCascadedVariablesMeta ?? new());
            result.AddRange(action.IncomingIndexVariablesMeta ?? new());
            result.AddRange(action.LocalVariablesMeta ?? new());
            result.AddRange(action.OutgoingCascadedVariablesMeta ?? new());
        }
        return result.Where(v => v != null).Distinct().ToList();
    }

    /// <summary>One entry per action of the flow that reads a variable with this name (as a $$name$$ text or a parameter value).</summary>
    public List<VariableInUseLog> VariableNameIsInUse(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return new List<VariableInUseLog>();
        }
        return Flow().Where(a => ReadsVariable(a, v => v.Name == name || v.LocalName == name, name))
            .Select(a => new VariableInUseLog { Action = a, VariableName = name }).ToList();
    }

    /// <summary>One entry per action of the flow that reads the variable with this id.</summary>
    public List<VariableInUseLog> VariableIdInUse(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return new List<VariableInUseLog>();
        }
        return Flow().Where(a => ReadsVariable(a, v => v.ID == id, id))
            .Select(a => new VariableInUseLog { Action = a, VariableId = id }).ToList();
    }

    /// <summary>One entry per action of the flow that reads this variable, by id or by name.</summary>
    public List<VariableInUseLog> VariableIsInUse(ActionVariableMeta variable)
    {
        if (variable == null)
        {
            return new List<VariableInUseLog>();
        }
        var byId = VariableIdInUse(variable.ID);
        var byName = VariableNameIsInUse(variable.VariableName).Where(n => !byId.Any(i => ReferenceEquals(i.Action, n.Action)));
        return byId.Concat(byName).Select(l => { l.VariableId = variable.ID; l.VariableName = variable.VariableName; return l; }).ToList();
    }

    /// <summary>
    /// Whether an action (other than the one declaring the variable) receives the variable, or
    /// names it in one of its serialized values (the $$name$$ texts and the parameter values).
    /// </summary>
    private bool ReadsVariable(IAction action, Func<ActionVariableMeta, bool> match, string key)
    {
        bool received = (action.IncomingVariableMeta ?? new()).Concat(action.IncomingCascadedVariablesMeta ?? new())
            .Concat(action.IncomingIndexVariablesMeta ?? new())
            .Any(v => v != null && match(v));
        if (received)
        {
            return true;
        }
        if (ReferenceEquals(action, this))
        {
            return false;
        }
        var settings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
        var ownValues = JsonConvert.SerializeObject(ActionValues(action), settings);
        return ownValues.Contains($"$${key}$$", StringComparison.Ordinal) || ownValues.Contains($"\"{key}\"", StringComparison.Ordinal);
    }

    /// <summary>The action's own settings without the chained actions and the variable lists.</summary>
    private static Dictionary<string, object> ActionValues(IAction action)
    {
        var skip = new HashSet<string>
        {
            nameof(Action), nameof(IDoubleExitAction.SecondAction), nameof(IncomingVariableMeta), nameof(IncomingCascadedVariablesMeta),
            nameof(IncomingIndexVariablesMeta), nameof(LocalVariablesMeta), nameof(OutgoingCascadedVariablesMeta), nameof(ActionId),
            nameof(Name), nameof(Description), nameof(Position),
        };
        var values = new Dictionary<string, object>();
        foreach (var property in action.GetType().GetProperties())
        {
            if (skip.Contains(property.Name) || !property.CanRead || property.GetIndexParameters().Length > 0
                || typeof(IAction).IsAssignableFrom(property.PropertyType))
            {
                continue;
            }
            values[property.Name] = property.GetValue(action);
        }
        return values;
    }

    /// <summary>Every variable this action hands on to the actions after it.</summary>
    public List<ActionVariableMeta> GetAllOutGoingVariablesMetas() =>
        (OutgoingCascadedVariablesMeta ?? new()).Concat(LocalVariablesMeta ?? new()).Where(v => v != null).Distinct().ToList();

    /// <summary>Renames the action; the variables it declares keep pointing at it by its new name.</summary>
    public void SetName(string name)
    {
        var oldName = Name;
        Name = name;
        foreach (var variable in GetAllOutGoingVariablesMetas())
        {
            if (variable.SourceAction == oldName || string.IsNullOrEmpty(variable.SourceAction))
            {
                variable.SourceAction = name;
            }
        }
    }

    /// <summary>The action of this flow with the given id (this one included), or null.</summary>
    public IAction GetActionById(string actionId) =>
        string.IsNullOrEmpty(actionId) ? null : Flow().FirstOrDefault(a => a.ActionId == actionId);

    /// <summary>The errors of this action alone; derived actions add their own rules.</summary>
    public virtual Errors Validate()
    {
        var errors = new Errors();
        if (string.IsNullOrWhiteSpace(Name))
        {
            errors.Add(NewError($"{DisplayName}: the action has no name.", ErrorType.Error));
        }
        return errors;
    }

    protected static Error NewError(string message, ErrorType type) => new Error(message) { ErrorType = type };

    /// <summary>One result per action of the flow, failed where the action has errors.</summary>
    public List<PelvevanActionResult> ValidateAll()
    {
        var results = new List<PelvevanActionResult>();
        foreach (var action in Flow())
        {
            var errors = action is BaseAction baseAction ? baseAction.Validate() : new Errors();
            var outcome = errors.Count == 0
                ? PelvevanActionResult.PelvevanActionsResults.SUCCESS
                : PelvevanActionResult.PelvevanActionsResults.FAIL;
            results.Add(new PelvevanActionResult(outcome, errors, action.Name, action));
        }
        return results;
    }

    public override string ToString() => Name ?? DisplayName;
}
