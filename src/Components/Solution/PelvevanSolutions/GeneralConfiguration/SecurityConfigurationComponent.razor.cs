using Microsoft.AspNetCore.Components;
using Pelvevan.Configuration;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.GeneralConfiguration
{
    /// <summary>
    /// The application's sign-in settings: the login page, which solutions partners see and the central sign-in service.
    /// </summary>
    public partial class SecurityConfigurationComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public PelvevanApplicationConfiguration Configuration { get; set; }

        private bool toggleCollapse = true;
    }
}
