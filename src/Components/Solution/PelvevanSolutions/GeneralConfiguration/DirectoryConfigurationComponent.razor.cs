using Microsoft.AspNetCore.Components;
using Pelvevan.Configuration;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.GeneralConfiguration
{
    /// <summary>
    /// Shows where the application's configuration lives: its folder and the PelvevanApplication.xml file in it.
    /// </summary>
    public partial class DirectoryConfigurationComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public PelvevanApplicationConfiguration Configuration { get; set; }

        private bool toggleCollapse = true;
    }
}
