using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.Actions;

/// <summary>
/// A variable meta that also carries the value given to it (a parameter: constant, variable,
/// property ...), e.g. the arguments of a method call or the values a return action hands back.
/// </summary>
public class ActionVariableDynamicMeta : ActionVariableMeta
{
    public ActionVariableDynamicMeta()
    {
    }

    public ActionVariableDynamicMeta(IAction action) : base(action)
    {
    }

    public PelvevanParameter Parameter { get; set; } = new PelvevanParameter();
}
