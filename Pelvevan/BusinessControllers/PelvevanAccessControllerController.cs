using System;
using System.Collections.Generic;
using Pelvevan.Central;

namespace Pelvevan.BusinessControllers
{
    /// <summary>The access controllers (user groups by type) of the solutions, registered centrally.</summary>
    public class PelvevanAccessControllerController : PelvevanCentralController
    {
        public PelvevanAccessControllerController(AccessControllerNewFacade facade) : base(facade)
        {
        }

        /// <summary>The access controllers of the solution with this name.</summary>
        public List<CentralAccessController> SearchEntities(string solutionName)
            => Facade.Store.FindAccessControllers(x => string.Equals(x.Solution, solutionName, StringComparison.OrdinalIgnoreCase));

        /// <summary>Registers an access controller of the given type (see <see cref="AccessControllerFacadeConstants"/>).</summary>
        public bool CreateEntity(Guid accessControllerId, string solutionName, string type, string singularName, string pluralName, bool isDefault)
            => Try(() => Facade.Store.AddAccessController(new CentralAccessController
            {
                Id = accessControllerId,
                Solution = solutionName,
                Type = type,
                SingularName = singularName,
                PluralName = pluralName,
                IsDefault = isDefault,
            }));

        /// <summary>
        /// Changes the names and the default flag of the solution's access controller of this
        /// type. A missing controller is an entry in Errors.
        /// </summary>
        public bool UpdateEntity(string solutionName, string type, string singularName, string pluralName, bool isDefault)
        {
            var count = Facade.Store.UpdateAccessControllers(
                x => string.Equals(x.Solution, solutionName, StringComparison.OrdinalIgnoreCase) && x.Type == type,
                x =>
                {
                    x.SingularName = singularName;
                    x.PluralName = pluralName;
                    x.IsDefault = isDefault;
                });
            if (count > 0) return true;
            Errors.Add(new Core.Error("No access controller of type " + type + " for " + solutionName + "."));
            return false;
        }
    }
}
