using Pelvevan.Application;

namespace Pelvevan.Services.EditorServices.ActionEdit;

/// <summary>
/// The state a pelvevan business entity editor cascades (as "SbeEditState") to the editors inside
/// it: the solution being edited.
/// </summary>
public class SbeEditState
{
    public PelvevanSolution Solution { get; set; }
}
