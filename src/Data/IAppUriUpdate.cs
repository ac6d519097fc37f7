/*
 * Lets components publish and observe URI changes for controllers, business entities, base
 * entities and lookups through events and Invoke methods. BSEListUriUpdate has no Invoke method
 * here.
 */
namespace Pelvevan.Blazor.Editor.Data
{
    public interface IAppUriUpdate
    {
        event Action<UriInfo> ControllerUriUpdate;
        event Action<UriInfo> BSEUriUpdate;
        event Action<UriInfo> BSEListUriUpdate;
        event Action<UriInfo> BaseEntityUriUpdate;
        event Action<UriInfo> LookupUriUpdate;

        void InvokeControllerUriUpdate(UriInfo uri);
        void InvokeBSEUriUpdate(UriInfo uri);
        void InvokeBaseEntityUriUpdate(UriInfo uri);
        void InvokeLookupUriUpdate(UriInfo uri);
    }
}
