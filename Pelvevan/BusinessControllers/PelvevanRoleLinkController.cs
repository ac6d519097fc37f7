using System;

namespace Pelvevan.BusinessControllers
{
    /// <summary>The roles given to central users.</summary>
    public class PelvevanRoleLinkController : PelvevanCentralController
    {
        public PelvevanRoleLinkController(AccessControllerNewFacade facade) : base(facade)
        {
        }

        /// <summary>Gives the role to the user; a failure is an entry in Errors.</summary>
        public bool CreateEntity(Guid pelvevanUserId, string roleTypeId)
            => Try(() => Facade.Store.AddRole(pelvevanUserId, roleTypeId));
    }
}
