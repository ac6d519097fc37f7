using System;

namespace Pelvevan.BusinessControllers
{
    /// <summary>The central users.</summary>
    public class PelvevanUserController : PelvevanCentralController
    {
        public PelvevanUserController(AccessControllerNewFacade facade) : base(facade)
        {
        }

        /// <summary>
        /// Ties a central user to its row in the solution's own user table (the row's key).
        /// An unknown user is an entry in Errors.
        /// </summary>
        public bool LinkUserControllerID(Guid pelvevanUserId, string userControllerId)
        {
            if (Facade.Store.LinkUserControllerId(pelvevanUserId, userControllerId)) return true;
            Errors.Add(new Core.Error("User " + pelvevanUserId + " is not registered."));
            return false;
        }
    }
}
