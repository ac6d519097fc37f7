namespace Pelvevan.Services;

/// <summary>
/// The application's resources (files under the application path). The editor's start page takes
/// it; it calls none of its members yet.
/// </summary>
public interface IResourceService
{
}
