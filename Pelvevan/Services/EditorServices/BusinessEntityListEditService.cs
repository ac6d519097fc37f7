/*
 * Lists the solution's business entity list models, by solution or by solution id, and their XML
 * nodes, all through the shared generic edit-service base.
 */
using System.Xml;
using Pelvevan.Application;
using Pelvevan.Models.EditModel.BusinessEnitytList;

namespace Pelvevan.Services.EditorServices;

public class BusinessEntityListEditService : SolutionEntityEditService<BusinessEntityListEditModel>, IBusinessEntityListEditService
{
    public List<BusinessEntityListEditModel> GetList(PelvevanSolution solution) => List(solution);

    public List<BusinessEntityListEditModel> GetList(string solutionId) => List(SolutionById(solutionId));

    public List<XmlElement> GetBusinessEntityListNodes(PelvevanSolution solution) => Nodes(solution);
}
