using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;

namespace Pelvevan.Services.EditorServices;

/// <summary>The pelvevan business entities (the entities the controllers serve) of a solution.</summary>
public interface IPelvevanBusinessEntityEditService
{
    event Action<int, int> OnLoadProgress;

    event Action OnLoadComplete;

    /// <summary>Raised with the solution whose XML DeleteOrphanSbe changed (the editor marks it pending).</summary>
    event Action<PelvevanSolution> OnSolutionChanged;

    List<PelvevanBusinessEntityEditModel> GetList(PelvevanSolution solution);

    /// <summary>The pelvevan business entities of the loaded solution with this id (empty when there is none).</summary>
    List<PelvevanBusinessEntityEditModel> GetList(string solutionId);

    /// <summary>
    /// Removes a pelvevan business entity that no controller serves from the solution's XML and
    /// list. One that a controller still serves is not removed (FAIL).
    /// </summary>
    PelvevanActionResult DeleteOrphanSbe(PelvevanSolution solution, string name);

    /// <summary>Drops the cached list; the next read takes it from the XML again.</summary>
    void CleanCache(PelvevanSolution solution);
}
