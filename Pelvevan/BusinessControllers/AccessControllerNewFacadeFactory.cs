using Pelvevan.Central;

namespace Pelvevan.BusinessControllers
{
    /// <summary>
    /// Builds facades over the process's central store (<see cref="CentralStore.Current"/>).
    /// </summary>
    public class AccessControllerNewFacadeFactory : IAccessControllerNewFacadeFactory
    {
        public AccessControllerNewFacade GetAccessControllerNewFacade(object loggedInUser)
            => new AccessControllerNewFacade(CentralStore.Current, loggedInUser);
    }
}
