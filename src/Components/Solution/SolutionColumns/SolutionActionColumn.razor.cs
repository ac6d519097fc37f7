/*
 * Each time parameters are set, loads the actions from the solution's configurations into a list
 * and then asks the component to re-render.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.SolutionColumns;

public partial class SolutionActionColumn : PelvevanSolutionComponentBase
{
    [Inject] 
    private ISolutionService solutionService { get; set; }

    [Inject] 
    private IActionService actionService { get; set; }
    
    private string filter = "";
    private List<IAction> ActionList;

    protected override async Task OnParametersSetAsync()
    {
        await GetRelatedData();
    }

    private async Task GetRelatedData()
    {
        // The list is built on a thread-pool thread through Task.Run, and the re-render is then
        // sent back to the renderer's context through InvokeAsync.
        await Task.Run((async () =>
        {
            ActionList = solutionService.GetSolutionConfigurations(Solution).Actions.ToList();
        }));

        await InvokeAsync(StateHasChanged);
    }
}
