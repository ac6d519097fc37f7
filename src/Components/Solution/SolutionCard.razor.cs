/*
 * Shows a summary card for one solution, marked as highlighted when it is the currently selected
 * solution, with counts of its base entities, business entities, controllers, lookups, basement
 * calls, business entity lists and actions. Entities are reloaded through the editor service each
 * time parameters are set. The counts are filled in one at a time after the first render, with a
 * re-render after each.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Pelvevan.Application;
using Pelvevan.Blazor.Components.General;
using Pelvevan.Blazor.Editor.Components.General.ServerStatus;
using Pelvevan.Configuration;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution;

public partial class SolutionCard : PelvevanSolutionComponentBase
{
    [Inject] 
    private ISolutionService solutionService { get; set; }

    [Inject]
    private IActionService actionService { get; set; }

    [Inject]
    private IEditorService editorService { get; set; }

    [Inject]
    private IBusinessEntityListEditService belEs { get; set; }

    [Inject]
    private IBasementCallEditService bCallEs { get; set; }

    [Inject]
    private ILookupEditService lookupEs { get; set; }

    [Inject] 
    private IPelvevanControllerEditService controllerES { get; set; }
    
    [Inject] 
    private IBusinessEntityEditService businessEES { get; set; }
    
    [Inject] 
    private IBaseEntityEditService baseEES { get; set; }

    /// <summary>
    /// Each count holds -1 until OnAfterRenderAsync fills it in after the first render.
    /// </summary>
    public int BaseEntities { get; set; } = -1;
    public int BusinessEntities { get; set; } = -1;
    public int Controllers { get; set; } = -1;
    public int Lookups { get; set; } = -1;
    public int BasementCalls { get; set; } = -1;
    public int BusinessEntityLists { get; set; } = -1;
    public int ActionList { get; set; } = -1;
    
    // Highlighting (working) indicator
    private bool isHighlighted = false;

    protected override Task OnParametersSetAsync()
    {
        // Runs on every parameter change, so the editor's entities follow whichever Solution the
        // card is given.
        editorService.ReloadEntities(Solution);
        var selectedSolution = solutionService.GetCurrentSolution();

        // When there is no current solution, isHighlighted keeps its previous value instead of
        // being reset to false.
        if (selectedSolution != null)
        {
            isHighlighted = selectedSolution.Configuration.ID == Solution.Configuration.ID;
        }

        return base.OnParametersSetAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Counting happens only once, so later renders keep the counts already set, even if
        // Solution changes.
        if (firstRender)
        {
            // Each count runs in its own InvokeAsync on the renderer's context and calls
            // StateHasChanged, so the card re-renders after every count, seven times in all,
            // instead of once at the end.
            await InvokeAsync(() =>
            {
                BaseEntities = baseEES.GetBaseEntityNodes(Solution).Count;
                StateHasChanged();
            });   
            
            await InvokeAsync(() =>
            {
                this.BusinessEntities = businessEES.GetBusinessEntityNodes(Solution).Count;
                StateHasChanged();
            });
            
            await InvokeAsync(() =>
            {
                this.Controllers = controllerES.GetControllersName(Solution).Count;
                StateHasChanged();
            });
            
            await InvokeAsync(() =>
            {
                this.Lookups = lookupEs.GetNodes(Solution).Count;
                StateHasChanged();
            });
            
            await InvokeAsync(() =>
            {
                this.BasementCalls = bCallEs.GetNodes(Solution).Count;
                StateHasChanged();
            });
            
            await InvokeAsync(() =>
            {
                this.BusinessEntityLists = belEs.GetBusinessEntityListNodes(Solution).Count;
                StateHasChanged();
            });
            
            await InvokeAsync(() =>
            {
                // Actions are counted from the solution's configurations, not from an edit service
                // like the other six counts.
                var solutionConfigurations = solutionService.GetSolutionConfigurations(Solution);
                this.ActionList = solutionConfigurations.Actions.Count;
                StateHasChanged();
            });
        }
    }
}
