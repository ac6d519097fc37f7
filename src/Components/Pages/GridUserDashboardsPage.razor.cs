/*
 * Loads the solution named by the SolutionId route value into the inherited Solution property,
 * once, when the component initialises, for the user dashboards page shown inside the editor
 * layout.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Components.Solution.Controllers.DashboardComponent;

namespace Pelvevan.Blazor.Editor.Components.Pages
{
    [Route("/editor/{SolutionId}/UserDashboards")]
    [Layout(typeof(EditorMainLayout))]
    public partial class GridUserDashboardsPage : PelvevanSolutionComponentBase
    {
        [Parameter] public string SolutionId { get; set; }
        [Inject] private Pelvevan.Services.ISolutionService solutionService { get; set; }
        protected override void OnInitialized()
        {
            Solution = solutionService.GetSolutionById(SolutionId);
        }
    }
}
