using Pelvevan.Application;
using Pelvevan.Models;

namespace Pelvevan.Services;

/// <summary>
/// Finds the loaded application's solutions and keeps their sidecar configurations (actions,
/// cards, grid layouts, dashboards, stylings, menus, building ...), stored as JSON beside the
/// solution's XML file.
/// </summary>
public interface ISolutionService
{
    /// <summary>The solution with this id (case-insensitive), or null.</summary>
    PelvevanSolution GetSolutionById(string solutionId);

    /// <summary>The solution with this name (case-insensitive), or null.</summary>
    PelvevanSolution GetSolution(string solutionName);

    /// <summary>The solution the current address (/Editor/{solutionId}/...) is about, or null.</summary>
    PelvevanSolution GetCurrentSolution();

    /// <summary>
    /// The solution's sidecar configurations: the ones held in memory, else the JSON file beside
    /// the solution's XML, else new empty ones.
    /// </summary>
    SolutionConfigurations GetSolutionConfigurations(PelvevanSolution solution);

    /// <summary>
    /// Writes the configurations (null: the ones held in memory) to the JSON file beside the
    /// solution's XML, and holds them in memory.
    /// </summary>
    void SaveSolutionConfigurations(PelvevanSolution solution, SolutionConfigurations solutionConfigurations);

    /// <summary>Drops what is held in memory for the solution (entity lists and sidecar configurations).</summary>
    void RemoveCache(PelvevanSolution solution);
}
