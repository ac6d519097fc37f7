/*
 * Loads the controller list for the inherited Solution whenever the component's parameters are
 * set. It runs the service call on a thread-pool task and then requests a re-render.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Pelvevan.Services.EditorServices;
using Pelvevan.Models.EditModel.Controller;

namespace Pelvevan.Blazor.Editor.Components.Solution.SolutionColumns;

public partial class SolutionControllerColumn : PelvevanSolutionComponentBase
{
    [Inject] private IPelvevanControllerEditService controllerES { get; set; }

    public List<BusinessControllerEditModel> Controllers { get; set; }
    private string filter = "";

    protected override async Task OnParametersSetAsync()
    {
        await GetBaseEntities();
    }

    private async Task GetBaseEntities()
    {
        await Task.Run(() =>
        {
            Controllers = controllerES.GetControllersList(Solution);
        });

        // InvokeAsync sends the re-render request back to the component's dispatcher once the
        // background fetch has finished.
        await InvokeAsync(StateHasChanged);
    }
}
