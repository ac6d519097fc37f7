using System.Xml;
using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Services.EditorServices;

/// <summary>The base entities (database tables) of a solution.</summary>
public interface IBaseEntityEditService
{
    Errors Errors { get; }

    event Action<int, int> OnLoadProgress;

    event Action OnLoadComplete;

    List<BaseEntityEditModel> GetBaseEntityList(PelvevanSolution solution);

    /// <summary>The base entities of the loaded solution with this id (empty when there is none).</summary>
    List<BaseEntityEditModel> GetBaseEntityList(string solutionId);

    BaseEntityEditModel GetBaseEntity(PelvevanSolution solution, string name);

    /// <summary>The BaseEntity elements of the solution's XML (counted without reading them).</summary>
    List<XmlElement> GetBaseEntityNodes(PelvevanSolution solution);

    /// <summary>True when a business entity of the solution is built on this base entity.</summary>
    bool HasBusinessEntity(BaseEntityEditModel baseEntity, PelvevanSolution solution);

    /// <summary>True when the base entity has a primary key and no business entity uses it yet.</summary>
    bool IsPromotable(BaseEntityEditModel baseEntity, PelvevanSolution solution);
}
