/*
 * An empty service class that implements IResourceService.
 */
namespace Pelvevan.Services;

public class ResourceService : IResourceService
{
}
