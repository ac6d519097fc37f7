/*
 * Preview page reachable with or without a solution ID in the route; on each parameter set it
 * picks the solution to show, either the one named by the route or the current one.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Web;
using static Pelvevan.Blazor.Components.Pages.PelvevanControllerPage;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [Microsoft.AspNetCore.Components.Route("/Preview/{controllerName}")]
    [Microsoft.AspNetCore.Components.Route("/Editor/{solutionID}/Preview/{controllerName}")]
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Microsoft.AspNetCore.Components.Layout(typeof(Pelvevan.Blazor.Components.Shared.PelvevanMainLayout))]
    public partial class PreviewApp : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Filled from the {solutionID} segment of the Editor route, since Blazor matches route
        /// parameter names without regard to case.
        /// </summary>
        [Parameter]
        public string SolutionId { get; set; }

        [Parameter]
        public string ControllerName { get; set; }

        [Parameter]
        public string Operation { get; set; }

        protected override void OnParametersSet()
        {
            // The "/Preview/{controllerName}" route leaves this null, so that path falls back to
            // the current solution.
            if (SolutionId != null)
            {
                Solution = solutionService.GetSolutionById(SolutionId);
            }
            else
            {
                Solution = solutionService.GetCurrentSolution();
            }
        }
    }
}
