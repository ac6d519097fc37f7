using Pelvevan.Models.EditModel.Solution;

namespace Pelvevan.Services.EditorServices;

/// <summary>The solutions listed in the application file.</summary>
public interface IConfigurationEditService
{
    /// <summary>
    /// The solution entries of Xml/PelvevanApplication.xml; with useCache false they are read
    /// again from the file.
    /// </summary>
    List<SASolutionEditModel> GetSolutionConfigurations(bool useCache = true);

    /// <summary>
    /// Writes a solution's entry (matched by SolutionID) into Xml/PelvevanApplication.xml and into
    /// the loaded application, so the solution's configuration shows the change at once.
    /// </summary>
    void SaveSolution(SASolutionEditModel solution);
}
