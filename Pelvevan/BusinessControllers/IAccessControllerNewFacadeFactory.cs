namespace Pelvevan.BusinessControllers
{
    /// <summary>Builds the access-controller facade through which a user reaches the central registry.</summary>
    public interface IAccessControllerNewFacadeFactory
    {
        /// <summary>The facade acting for the given logged-in user (null when nobody is logged in).</summary>
        AccessControllerNewFacade GetAccessControllerNewFacade(object loggedInUser);
    }
}
