/*
 * Lists, checks and downloads projects. A project is a folder beside the loaded application's
 * folder that holds the application XML file. Authenticate sends a GET to the endpoint, using
 * Basic credentials when a user name is given, and records only whether the response was a
 * success. SaveProject validates the name, downloads a zip from the same endpoint, extracts it
 * into a staging folder, and moves the project folder it finds there into place. Listing, the name
 * check and saving all depend on PelvevanApplication.Instance having a non-blank ApplicationPath.
 */
using System.IO.Compression;
using System.Net.Http.Headers;
using System.Text;
using Pelvevan.Application;
using Pelvevan.Models.ViewModels;

namespace Pelvevan.Services;

public class ProjectTransportHandler : IProjectTransportHandler
{
    /// <summary>
    /// One client is shared by all calls; a request that takes longer than 60 seconds ends in
    /// TaskCanceledException.
    /// </summary>
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(60) };

    /// <summary>The folder that holds the projects: the parent of the loaded application's folder.</summary>
    private static DirectoryInfo ProjectsRoot()
    {
        var applicationPath = PelvevanApplication.Instance?.Configuration?.ApplicationPath;
        if (string.IsNullOrWhiteSpace(applicationPath)) return null;
        // For example, "C:\Work\Shop" gives "C:\Work"; a drive root has no parent and gives null.
        return new DirectoryInfo(Path.GetFullPath(applicationPath)).Parent;
    }

    private static bool IsProject(DirectoryInfo directory)
        => File.Exists(Path.Combine(directory.FullName, PelvevanApplication.XmlFolderName, PelvevanApplication.ApplicationFileName));

    public List<DirectoryInfo> GetProjectInfos()
    {
        var root = ProjectsRoot();
        if (root == null || !root.Exists) return new List<DirectoryInfo>();
        return root.EnumerateDirectories()
            .Where(IsProject)
            .OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase)
            .ToList();
    }

    private static HttpRequestMessage Request(ApiAuthenticationViewModel apiAuthentication)
    {
        // The endpoint must be an absolute URI; otherwise this throws UriFormatException, which
        // Authenticate catches but SaveProject does not.
        var request = new HttpRequestMessage(HttpMethod.Get, new Uri(apiAuthentication.Endpoint, UriKind.Absolute));
        var login = apiAuthentication.LoginViewModel;
        if (!string.IsNullOrEmpty(login?.UserName))
        {
            // The credentials are the base64 of "user:password" in UTF-8; with no user name, no
            // header is sent and the endpoint is called anonymously.
            var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(login.UserName + ":" + login.Password));
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", credentials);
        }
        return request;
    }

    public async Task<ApiAuthenticationViewModel> Authenticate(ApiAuthenticationViewModel apiAuthentication)
    {
        ArgumentNullException.ThrowIfNull(apiAuthentication);
        try
        {
            using var request = Request(apiAuthentication);
            // Only the headers are awaited, because the status code is all that is read.
            using var response = await Http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
            apiAuthentication.IsValidEndpoint = response.IsSuccessStatusCode;
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException or UriFormatException or ArgumentException or InvalidOperationException)
        {
            // Only the listed exception types mark the endpoint invalid; any other exception
            // propagates to the caller.
            apiAuthentication.IsValidEndpoint = false;
        }
        return apiAuthentication;
    }

    public string ValidateProjectName(string projectName)
    {
        if (string.IsNullOrWhiteSpace(projectName)) return "Project name is empty";
        // Rejecting invalid file-name characters, "." and ".." keeps the name to one folder
        // directly under the root.
        if (projectName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || projectName is "." or "..")
            return "Project name contains characters a folder name cannot have";
        var root = ProjectsRoot();
        if (root == null) return "No application is loaded";
        // The trimmed name is checked, and any existing folder blocks it, whether or not it is a
        // project.
        if (Directory.Exists(Path.Combine(root.FullName, projectName.Trim()))) return "A project with this name already exists";
        return null;
    }

    public async Task SaveProject(string projectName, ApiAuthenticationViewModel apiAuthentication)
    {
        var error = ValidateProjectName(projectName);
        if (error != null) throw new InvalidOperationException(error);
        ArgumentNullException.ThrowIfNull(apiAuthentication);

        using var request = Request(apiAuthentication);
        using var response = await Http.SendAsync(request);
        response.EnsureSuccessStatusCode();
        var bytes = await response.Content.ReadAsByteArrayAsync();

        // ValidateProjectName has already returned an error when there is no root.
        var target = new DirectoryInfo(Path.Combine(ProjectsRoot()!.FullName, projectName.Trim()));
        var staging = new DirectoryInfo(target.FullName + ".import");
        // A staging folder left by an earlier run is removed, because extraction throws when a
        // file already exists.
        if (staging.Exists) staging.Delete(true);
        try
        {
            using (var archive = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
            {
                archive.ExtractToDirectory(staging.FullName);
            }
            // The archive may hold the project folder itself or its content.
            var projectFolder = IsProject(staging) ? staging : staging.EnumerateDirectories().FirstOrDefault(IsProject);
            // Only the staging folder and its direct subfolders are searched, and the first
            // project found is used.
            if (projectFolder == null)
            {
                throw new InvalidDataException($"The download holds no {PelvevanApplication.XmlFolderName}/{PelvevanApplication.ApplicationFileName}.");
            }
            // Only the project folder is moved; anything else in the archive is deleted with the
            // staging folder.
            Directory.Move(projectFolder.FullName, target.FullName);
        }
        finally
        {
            // Runs on success and on failure; when the staging folder itself was the project, it
            // has already been moved and nothing is deleted.
            if (Directory.Exists(staging.FullName)) Directory.Delete(staging.FullName, true);
        }
    }
}
