using System.Collections.Generic;
using Pelvevan.Models.EditModel.Controller;

namespace Pelvevan.BusinessControllers
{
    /// <summary>
    /// A business controller as the running platform holds it: its main business entity, its
    /// extended methods and its configuration (sub controllers). The editor's card previews
    /// receive it as the cascaded "PelvevanBc".
    /// </summary>
    public class PelvevanBusinessController
    {
        public PelvevanBusinessControllerConfiguration Configuration { get; set; } = new();

        public List<ExtendedMethod> ExtendedMethods { get; set; } = new();

        public PelvevanBusinessEntity MainBusinessEntity { get; set; }
    }

    /// <summary>The configuration of a running business controller.</summary>
    public class PelvevanBusinessControllerConfiguration
    {
        public List<SubController> SubControllers { get; set; } = new();
    }
}
