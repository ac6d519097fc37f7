using Pelvevan.Application;
using Pelvevan.Models.EditModel.Controller;

namespace Pelvevan.Services.EditorServices;

/// <summary>The business controllers of a solution.</summary>
public interface IPelvevanControllerEditService
{
    event Action<int, int> OnLoadProgress;

    event Action OnLoadComplete;

    List<BusinessControllerEditModel> GetControllersList(PelvevanSolution solution);

    BusinessControllerEditModel GetController(PelvevanSolution solution, string name);

    /// <summary>The names of the controllers, read from the XML without reading the controllers.</summary>
    List<string> GetControllersName(PelvevanSolution solution);

    /// <summary>
    /// A copy of the controller named newControllerName that serves a copy of its pelvevan
    /// business entity named newSbeName (that copy is added to the solution). The caller applies
    /// the returned controller.
    /// </summary>
    BusinessControllerEditModel CloneController(PelvevanSolution solution, BusinessControllerEditModel controller, string newControllerName, string newSbeName);
}
