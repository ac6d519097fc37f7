using System;
using System.Collections.Generic;
using System.Linq;
using Pelvevan.Central;

namespace Pelvevan.BusinessControllers
{
    /// <summary>The solutions registered centrally.</summary>
    public class PelvevanSolutionController : PelvevanCentralController
    {
        public PelvevanSolutionController(AccessControllerNewFacade facade) : base(facade)
        {
        }

        /// <summary>The solution with this name (compared without case), or null.</summary>
        public CentralSolution SearchEntity(string solutionName)
            => Facade.Store.FindSolutions(x => string.Equals(x.Name, solutionName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

        /// <summary>
        /// The solutions with this realm and, unless it is null, this name.
        /// </summary>
        public List<CentralSolution> SearchEntities(string solutionName, string realm)
            => Facade.Store.FindSolutions(x =>
                (solutionName == null || string.Equals(x.Name, solutionName, StringComparison.OrdinalIgnoreCase)) &&
                string.Equals(x.Realm, realm, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Registers a solution. <paramref name="description"/> and <paramref name="logo"/> are
        /// not kept by the central registry. A failure is an entry in Errors.
        /// </summary>
        public bool CreateEntity(Guid solutionId, string solutionName, string realm, string baseUrl, string description,
            Guid publisherId, Guid ownerId, string logo, bool active)
            => Try(() => Facade.Store.AddSolution(new CentralSolution
            {
                Id = solutionId,
                Name = solutionName,
                Realm = realm,
                BaseUrl = baseUrl,
                PublisherId = publisherId,
                OwnerId = ownerId,
                Active = active,
            }));

        /// <summary>Switches a registered solution on or off.</summary>
        public bool Activate(Guid solutionId, bool active)
        {
            if (Facade.Store.SetSolutionActive(solutionId, active)) return true;
            Errors.Add(new Core.Error("Solution " + solutionId + " is not registered."));
            return false;
        }
    }
}
