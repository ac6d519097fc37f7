using System.Xml;
using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Models.EditModel.Lookup;

namespace Pelvevan.Services.EditorServices;

/// <summary>The lookups of a solution.</summary>
public interface ILookupEditService
{
    Errors Errors { get; }

    event Action<int, int> OnLoadProgress;

    event Action OnLoadComplete;

    List<LookUpEditModel> GetLookups(PelvevanSolution solution);

    LookUpEditModel GetLookup(PelvevanSolution solution, string name);

    List<XmlElement> GetNodes(PelvevanSolution solution);

    /// <summary>Adds a copy of the lookup under a new name and id.</summary>
    bool Duplicate(PelvevanSolution solution, LookUpEditModel lookup);
}
