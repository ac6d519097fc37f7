using System.Data;
using Pelvevan.Application;

namespace Pelvevan.Services;

/// <summary>Runs a solution's configured data requests against its domains.</summary>
public interface IControllerService
{
    /// <summary>
    /// The rows of a lookup (key, display and code columns plus its extra Select columns), read
    /// from the lookup's OLE DB domain with its Where entries filled from the filters.
    /// </summary>
    Task<DataTable> GetLookup(PelvevanSolution solution, string lookupName, PelvevanLookUpFilters filters);
}
