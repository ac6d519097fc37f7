/*
 * Lists the solution's basement call models and their XML nodes. When useCache is false, the store
 * reloads that model type before the list is read, provided a solution is given.
 */
using System.Xml;
using Pelvevan.Application;
using Pelvevan.Models.EditModel.BasementCalls;

namespace Pelvevan.Services.EditorServices;

public class BasementCallEditService : SolutionEntityEditService<BasementCallEditModel>, IBasementCallEditService
{
    public List<BasementCallEditModel> GetList(PelvevanSolution solution, bool useCache = true)
    {
        if (!useCache && solution != null) SolutionEntityStore.For(solution).Reload<BasementCallEditModel>();
        return List(solution);
    }

    public List<XmlElement> GetNodes(PelvevanSolution solution) => Nodes(solution);
}
