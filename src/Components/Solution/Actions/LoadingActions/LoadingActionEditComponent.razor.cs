using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.LoadingActions;

/// <summary>
/// Shows or hides the loading indicator, with the text it shows.
/// </summary>
public partial class LoadingActionEditComponent : PelvevanSolutionComponentBase
{
    [Inject] private IActionEditService actionEditService { get; set; } = null!;

    [Parameter] public LoadingAction LoadingAction { get; set; } = null!;

    protected override void OnParametersSet()
    {
        // The markup binds these parameters directly, so each must exist before rendering.
        LoadingAction.LoadingText ??= new();
    }
}
