namespace Pelvevan.Blazor.Editor.Data
{
    /// <summary>
    /// Relays address changes between editor components and the list pages that own the browser
    /// address. Registered as a singleton: subscribers remove their handlers when disposed.
    /// </summary>
    public class AppUriUpdate : IAppUriUpdate
    {
        public event Action<UriInfo> ControllerUriUpdate;
        public event Action<UriInfo> BSEUriUpdate;
        public event Action<UriInfo> BSEListUriUpdate;
        public event Action<UriInfo> BaseEntityUriUpdate;
        public event Action<UriInfo> LookupUriUpdate;

        public void InvokeControllerUriUpdate(UriInfo uri) => ControllerUriUpdate?.Invoke(uri);

        public void InvokeBSEUriUpdate(UriInfo uri) => BSEUriUpdate?.Invoke(uri);

        public void InvokeBaseEntityUriUpdate(UriInfo uri) => BaseEntityUriUpdate?.Invoke(uri);

        public void InvokeLookupUriUpdate(UriInfo uri) => LookupUriUpdate?.Invoke(uri);
    }
}
