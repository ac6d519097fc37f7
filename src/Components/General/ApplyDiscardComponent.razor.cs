using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.General;

/// <summary>
/// Apply and Discard buttons for an edit model with changes: Apply writes the model into the
/// solution (the solution is then pending a save); Discard is left to the caller, which restores
/// its snapshot.
/// </summary>
public partial class ApplyDiscardComponent : PelvevanSolutionComponentBase
{
    [Inject] private IEditorService editorService { get; set; } = null!;
    [Inject] private IEditorAppState appState { get; set; } = null!;

    [Parameter] public IBaseEditModel IBaseEditModel { get; set; }

    [Parameter] public EventCallback OnDiscard { get; set; }

    [Parameter] public EventCallback OnApply { get; set; }

    private bool HasChanges => IBaseEditModel?.ChangeTracker?.HasChanges ?? true;

    private async Task Apply()
    {
        if (IBaseEditModel is null || Solution is null) return;
        editorService.ApplyChange(Solution, IBaseEditModel);
        IBaseEditModel.ChangeTracker?.Reset();
        appState.AddPendingSolution(Solution);
        appState.InvokeSuccessNotification("Changes applied");
        await OnApply.InvokeAsync();
    }

    private async Task Discard()
    {
        await OnDiscard.InvokeAsync();
        IBaseEditModel?.ChangeTracker?.Reset();
    }
}
