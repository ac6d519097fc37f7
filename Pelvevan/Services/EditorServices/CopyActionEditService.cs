/*
 * Lists the solution's copy actions, reloading them from the store first when useCache is false. A
 * duplicate gets a fresh GUID as its Id so it does not share the original's id.
 */
using Pelvevan.Application;
using Pelvevan.Models.EditModel.CopyAction;

namespace Pelvevan.Services.EditorServices;

public class CopyActionEditService : SolutionEntityEditService<CopyActionEditModel>, ICopyActionEditService
{
    public List<CopyActionEditModel> GetCopyActions(PelvevanSolution solution, bool useCache = true)
    {
        if (!useCache && solution != null) SolutionEntityStore.For(solution).Reload<CopyActionEditModel>();
        return List(solution);
    }

    public bool Duplicate(PelvevanSolution solution, CopyActionEditModel copyAction) => DuplicateModel(solution, copyAction, copy => copy.Id = Guid.NewGuid().ToString());
}
