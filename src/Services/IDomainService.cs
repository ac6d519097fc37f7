using Pelvevan.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Models.ViewModels;
using Pelvevan.Blazor.Editor.Data;

using Microsoft.Extensions.Configuration;
using Pelvevan.Application;

namespace Pelvevan.Blazor.Editor.Services
{
    /// <summary>
    /// The service of domains
    /// </summary>
    public interface IDomainService
    {
        /// <summary>
        /// Return the list of domain names of the solution
        /// </summary>
        /// <param name="solution">the pelvevan solution</param>
        /// <returns>list of domain names of the solution</returns>
        List<string> GetAvailableDomainNames(PelvevanSolution solution);

        /// <summary>
        /// Return the list of domain view model for sidebar panel definition
        /// </summary>
        /// <param name="solution">pelvevan solution object</param>
        /// <returns>list domain view model</returns>
        List<PelvevanComboBoxModel> GetAvailableDomains(PelvevanSolution solution);

        /// <summary>
        /// Return the list of the all properties of the specified base entity.
        /// </summary>
        /// <param name="solution">loded pelvevan solution</param>
        /// <param name="baseEntity">the base entity</param>
        /// <returns>a property list</returns>
        Task<List<Property>> GetAvailablePropertyListAsync(PelvevanSolution solution, BaseEntityEditModel baseEntity);

        /// <summary>
        /// Return the list of all Identifier of the given domain.
        /// </summary>
        /// <param name="solution">pelvevan solution object</param>
        /// <param name="domainName">selected domain name</param>
        /// <returns>list of domain identifiers</returns>
        List<string> GetDomainsIdentifiers(PelvevanSolution solution, string domainName);

        /// <summary>
        /// There is one overload by solution object and one by solution id.
        /// </summary>
        List<OleDBEditModel> GetOldbDomainList(PelvevanSolution pelvevanSolution);

        /// <summary>
        /// Returns the OData domains of the solution, as GetOldbDomainList does for OLE DB.
        /// </summary>
        List<OdataEditModel> GetOdataDomainList(PelvevanSolution pelvevanSolution);
        List<OleDBEditModel> GetOldbDomainList(string solutionId);
        /// <summary>
        /// Works on a raw connection string, not on a solution.
        /// </summary>
        List<DbTableInfo> GetOledbDataBaseTableSchema(string connectionString);
    }
}
