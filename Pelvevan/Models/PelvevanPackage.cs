using Pelvevan.Models.EditModel;

namespace Pelvevan.Models;

/// <summary>
/// A package offered in the market and used to start a new solution: the selected models with
/// everything they depend on (Dependencies), plus the solution configurations (actions, cards,
/// layouts ...). Stored as JSON with type names so that the dependency models keep their types.
/// </summary>
public class PelvevanPackage
{
    public string Id { get; set; } = Guid.NewGuid().ToString();

    public string Name { get; set; }

    public string Description { get; set; }

    public List<PelvevanDependencyEditModel> Dependencies { get; set; } = new();

    public SolutionConfigurations SolutionConfigurations { get; set; } = new();
}
