using Microsoft.AspNetCore.Components;
using Pelvevan.Configuration;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.GeneralConfiguration
{
    /// <summary>
    /// Where this instance of the application runs: its web service addresses and the default database server and prefix of new solutions.
    /// </summary>
    public partial class InstanceInfoConfigurationComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public PelvevanApplicationConfiguration Configuration { get; set; }

        private bool toggleCollapse = true;
    }
}
