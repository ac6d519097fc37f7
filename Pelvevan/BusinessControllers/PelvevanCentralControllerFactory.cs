namespace Pelvevan.BusinessControllers
{
    /// <summary>
    /// Hands out the controllers of the central registry, all running through one facade. Each
    /// property access builds a new controller, so controllers share no state (such as Errors).
    /// </summary>
    public class PelvevanCentralControllerFactory
    {
        private readonly AccessControllerNewFacade facade;

        public PelvevanCentralControllerFactory(AccessControllerNewFacade facade)
        {
            this.facade = facade ?? throw new System.ArgumentNullException(nameof(facade));
        }

        public PelvevanSolutionController PelvevanSolutionController => new PelvevanSolutionController(facade);

        public PelvevanAccessControllerController PelvevanAccessControllerController => new PelvevanAccessControllerController(facade);

        public PelvevanUserController PelvevanUserController => new PelvevanUserController(facade);

        public PelvevanRoleLinkController PelvevanRoleLinkController => new PelvevanRoleLinkController(facade);
    }
}
