using System.Xml;
using Pelvevan.Application;
using Pelvevan.Models.EditModel.BasementCalls;

namespace Pelvevan.Services.EditorServices;

/// <summary>The basement calls (stored procedures and functions) of a solution.</summary>
public interface IBasementCallEditService
{
    event Action<int, int> OnLoadProgress;

    event Action OnLoadComplete;

    /// <summary>
    /// The solution's basement calls; with useCache false the list is read again from the XML
    /// into a new list object.
    /// </summary>
    List<BasementCallEditModel> GetList(PelvevanSolution solution, bool useCache = true);

    List<XmlElement> GetNodes(PelvevanSolution solution);
}
