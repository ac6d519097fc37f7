/*
 * Declares code generation for a generated controller. It returns model and repository source as
 * strings wrapped in namespaces, returns lookup repository code, and returns the model and
 * repository files as byte arrays.
 */
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Application;

namespace Pelvevan.Blazor.Editor.Services
{
    public interface IGGenerator
    {
        string EncloseModelAndRepoWithNameSpace(PelvevanSolution solution, GController gController);

        string EncloseModelWithNameSpace(PelvevanSolution solution, GController gController);

        string GenerateRepoLookup(PelvevanSolution solution, GController gController);

        /// <summary>
        /// Unlike the other members, this takes no solution, only the business entity and a base
        /// entity list.
        /// </summary>
        string GetBusinessEntitiesModelCode(BusinessEntityEditModel beModel, List<BaseEntityEditModel> beList);

        byte[] GetModelCsFile(PelvevanSolution solution, GController gController);

        byte[] GetRepositoryCsFile(PelvevanSolution solution, GController gController);
    }
}
