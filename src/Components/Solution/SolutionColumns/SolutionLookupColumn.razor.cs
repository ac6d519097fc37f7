/*
 * Fetches the lookups for the inherited Solution each time the component's parameters are set, off
 * the render thread through Task.Run, then asks Blazor to re-render.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.SolutionColumns;

public partial class SolutionLookupColumn : PelvevanSolutionComponentBase
{
    [Inject] private ILookupEditService lookupEs { get; set; }

    public List<LookUpEditModel> Lookups { get; set; }
    private string filter = "";

    protected override async Task OnParametersSetAsync()
    {
        await GetBaseEntities();
    }

    private async Task GetBaseEntities()
    {
        await Task.Run(() =>
        {
            // The list is reassigned on every parameter set rather than merged.
            Lookups = lookupEs.GetLookups(Solution);
        });

        await InvokeAsync(StateHasChanged);
    }
}
