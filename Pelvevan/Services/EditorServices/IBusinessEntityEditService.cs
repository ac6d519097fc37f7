using System.Xml;
using Pelvevan.Application;
using Pelvevan.Core;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Services.EditorServices;

/// <summary>The business entities of a solution.</summary>
public interface IBusinessEntityEditService
{
    Errors Errors { get; }

    event Action<int, int> OnLoadProgress;

    event Action OnLoadComplete;

    /// <summary>Raised with the solution's new list when business entities are added to it.</summary>
    event Action<PelvevanSolution, List<BusinessEntityEditModel>> OnBusinessEntityListAffected;

    List<BusinessEntityEditModel> GetList(PelvevanSolution solution);

    /// <summary>The business entities of the loaded solution with this id (empty when there is none).</summary>
    List<BusinessEntityEditModel> GetList(string solutionId);

    BusinessEntityEditModel Get(PelvevanSolution solution, string name);

    /// <summary>The properties of the business entity's main base entity.</summary>
    List<Property> GetBaseEntity(BusinessEntityEditModel businessEntity);

    List<XmlElement> GetBusinessEntityNodes(PelvevanSolution solution);

    /// <summary>Adds a copy of the business entity under a new name ("{Name}_Copy").</summary>
    bool Duplicate(PelvevanSolution solution, BusinessEntityEditModel businessEntity);

    /// <summary>
    /// The pair of methods that set a boolean property to true (1) and to false (0).
    /// </summary>
    List<Method> GenerateTrueBooleanMethod(string businessEntityName, string setToTrueMethodName, string setToFalseMethodName, string propertyName);
}
