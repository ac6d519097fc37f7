/*
 * Serves a solution's lookups from the store's shared cached list. It reads the list, finds one
 * lookup by exact name, lists the lookups' XML nodes and adds a renamed copy.
 */
using System.Xml;
using Pelvevan.Application;
using Pelvevan.Models.EditModel.Lookup;

namespace Pelvevan.Services.EditorServices;

public class LookupEditService : SolutionEntityEditService<LookUpEditModel>, ILookupEditService
{
    public List<LookUpEditModel> GetLookups(PelvevanSolution solution) => List(solution);

    public LookUpEditModel GetLookup(PelvevanSolution solution, string name)
        => string.IsNullOrEmpty(name) ? null : List(solution).FirstOrDefault(x => x.Name == name);

    public List<XmlElement> GetNodes(PelvevanSolution solution) => Nodes(solution);

    /// <summary>
    /// The copy gets a new Guid Id, so it does not keep the original's id.
    /// </summary>
    public bool Duplicate(PelvevanSolution solution, LookUpEditModel lookup)
        => DuplicateModel(solution, lookup, copy => copy.Id = Guid.NewGuid().ToString());
}
