namespace Pelvevan.Services.EditorServices;

/// <summary>
/// The package market of the editor. The editor registers it per session; its pages go through
/// IPackageService and call no member of this one.
/// </summary>
public interface IMarketService
{
}
