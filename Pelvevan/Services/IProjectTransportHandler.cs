using Pelvevan.Models.ViewModels;

namespace Pelvevan.Services;

/// <summary>
/// The projects (application folders, each with Xml/PelvevanApplication.xml) beside the loaded
/// one, and the import of a project from another editor's address.
/// </summary>
public interface IProjectTransportHandler
{
    /// <summary>The project folders beside the loaded application's folder (it included).</summary>
    List<DirectoryInfo> GetProjectInfos();

    /// <summary>Tries the address with the credentials; IsValidEndpoint tells whether it answered them.</summary>
    Task<ApiAuthenticationViewModel> Authenticate(ApiAuthenticationViewModel apiAuthentication);

    /// <summary>Null when the name can be a new project folder, otherwise the reason it cannot.</summary>
    string ValidateProjectName(string projectName);

    /// <summary>Downloads the project (a zip of its folder) from the address and unpacks it as a new project.</summary>
    Task SaveProject(string projectName, ApiAuthenticationViewModel apiAuthentication);
}
