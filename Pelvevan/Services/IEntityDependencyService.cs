using Pelvevan.Application;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Services;

/// <summary>
/// What a configuration component (controller, entity, lookup, action, card ...) needs from the
/// rest of the solution, for a package that carries it with everything it needs.
/// </summary>
public interface IEntityDependencyService
{
    /// <summary>
    /// The component as a dependency tree: the entities of the solution it names, and (recursive)
    /// theirs in turn. The base entities met are kept for the scripts.
    /// </summary>
    PelvevanDependencyEditModel GetDependencies(PelvevanSolution solution, BaseComponentEditModel component, bool recursive);

    /// <summary>The CREATE TABLE script of the base entities of the last tree.</summary>
    string GetSqlScript();

    /// <summary>The INSERT script of the rows of the base entities of the last tree, read from their domains.</summary>
    string GetDataScript();
}
