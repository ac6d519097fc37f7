using Pelvevan.Core;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.Actions;

/// <summary>An action that works on a business entity (TargetName) and may keep its errors and notifications quiet.</summary>
public interface IEntityAction : IAction
{
    string TargetName { get; set; }

    bool SuppressNotification { get; set; }

    bool SuppressError { get; set; }
}

/// <summary>The common part of the entity actions.</summary>
public abstract class EntityActionBase : BaseAction, IEntityAction
{
    /// <summary>The name of the business entity the action works on.</summary>
    public string TargetName { get; set; }

    public bool SuppressNotification { get; set; }

    public bool SuppressError { get; set; }

    public override Errors Validate()
    {
        var errors = base.Validate();
        if (string.IsNullOrEmpty(TargetName))
        {
            errors.Add(NewError($"{Name}: no business entity is selected.", ErrorType.Error));
        }
        return errors;
    }
}

/// <summary>Reads one entity, by identifier or by constraints.</summary>
public class GetEntityAction : EntityActionBase
{
    public TargetType TargetType { get; set; }

    public PelvevanParameter TargetIdentifier { get; set; }

    public ConstraintsEditModel WhereConstraints { get; set; }

    /// <summary>The sub controllers read with the entity: sub controller name to the variable name it is handed on as.</summary>
    public Dictionary<string, string> IncludedSubControllers { get; set; } = new();
}

/// <summary>Reads a list of entities.</summary>
public class GetEntityListAction : EntityActionBase
{
    public ConstraintsEditModel WhereConstraints { get; set; }
}

/// <summary>Creates an entity from parameters.</summary>
public class CreateEntityAction : EntityActionBase
{
    public PelvevanParameters CreateParameters { get; set; } = new PelvevanParameters();
}

/// <summary>Opens a form to create an entity.</summary>
public class CreateEntityFormAction : EntityActionBase
{
    public PelvevanParameters CreateParameters { get; set; } = new PelvevanParameters();
}

/// <summary>Updates one entity.</summary>
public class UpdateEntityAction : EntityActionBase
{
    public PelvevanParameter TargetIdentifier { get; set; }

    public PelvevanParameters UpdateParameters { get; set; }
}

/// <summary>Opens a form to update one entity.</summary>
public class UpdateEntityFormAction : EntityActionBase
{
    public PelvevanParameter TargetIdentifier { get; set; }

    public PelvevanParameters UpdateParameters { get; set; }
}

/// <summary>Updates every entity matching the constraints.</summary>
public class UpdateEntityListAction : EntityActionBase
{
    public PelvevanParameters UpdateParameters { get; set; }

    public ConstraintsEditModel WhereConstraints { get; set; }
}

/// <summary>Deletes one entity.</summary>
public class DeleteEntityAction : EntityActionBase
{
    public PelvevanParameter TargetIdentifier { get; set; }
}

/// <summary>Deletes every entity matching the constraints.</summary>
public class DeleteEntityListAction : EntityActionBase
{
    public ConstraintsEditModel WhereConstraints { get; set; }
}

/// <summary>Reads the rows of a lookup.</summary>
public class GetLookupAction : EntityActionBase
{
    public ConstraintsEditModel Constraints { get; set; }
}
