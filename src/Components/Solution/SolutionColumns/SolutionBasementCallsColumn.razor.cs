/*
 * Loads the current Solution's basement calls and copy actions each time parameters are set, then
 * re-renders.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.BasementCalls;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.SolutionColumns;

public partial class SolutionBasementCallsColumn : PelvevanSolutionComponentBase
{
    private string filter = "";
    public List<BasementCallEditModel>? BCalls { get; set; } = null;
    public List<CopyActionEditModel>? CopyActions { get; set; } = null;

    [Inject]
    private ICopyActionEditService caEs { get; set; } = null!;

    [Inject]
    private IBasementCallEditService bCallEs { get; set; } = null!;

    protected override async Task OnParametersSetAsync()
    {
        await GetRelatedData();
    }

    private async Task GetRelatedData()
    {
        // Both lists are fetched on a thread-pool thread; Solution must be non-null here.
        await Task.Run(() =>
        {
            BCalls = bCallEs.GetList(Solution!, false);
            CopyActions = caEs.GetCopyActions(Solution!, false);
        });

        // Re-renders through InvokeAsync so the lists filled by the background work appear.
        await InvokeAsync(StateHasChanged);
    }
}
