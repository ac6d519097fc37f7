using Pelvevan.Models;

namespace Pelvevan.Services;

/// <summary>
/// Packages: a set of configuration components with their dependencies, stored as a zip holding
/// the package as JSON ("{Name}.PelvevanPackage").
/// </summary>
public interface IPackageService
{
    /// <summary>The package as a zip with one entry, "{Name}.json".</summary>
    byte[] GetCompressedPackage(PelvevanPackage package);

    /// <summary>
    /// The packages offered for a new solution: the *.PelvevanPackage and *.json files of the
    /// program's Templates/Packages folder and of the application's Packages folder.
    /// </summary>
    Task<List<PelvevanPackage>> GetDefaultPackages();
}
