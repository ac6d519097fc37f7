using System.Xml;
using Pelvevan.Application;
using Pelvevan.Models.EditModel.BusinessEnitytList;

namespace Pelvevan.Services.EditorServices;

/// <summary>The business entity lists of a solution.</summary>
public interface IBusinessEntityListEditService
{
    event Action<int, int> OnLoadProgress;

    event Action OnLoadComplete;

    List<BusinessEntityListEditModel> GetList(PelvevanSolution solution);

    /// <summary>The business entity lists of the loaded solution with this id (empty when there is none).</summary>
    List<BusinessEntityListEditModel> GetList(string solutionId);

    List<XmlElement> GetBusinessEntityListNodes(PelvevanSolution solution);
}
