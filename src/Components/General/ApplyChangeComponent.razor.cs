using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.General;

/// <summary>
/// Shows that an edit model has changes not yet written into the solution's configuration, and
/// applies them (IEditorService.ApplyChange); the solution is then pending a save. Pages also
/// call ApplyChanges through a reference.
/// </summary>
public partial class ApplyChangeComponent : PelvevanSolutionComponentBase, IDisposable
{
    [Inject] private IEditorService editorService { get; set; } = null!;
    [Inject] private IEditorAppState appState { get; set; } = null!;

    [Parameter] public IBaseEditModel EditModel { get; set; }

    private IChangeTracker tracker;

    /// <summary>Redraws when the model's tracker records a change, so "Apply" shows as soon as a field is edited.</summary>
    protected override void OnParametersSet()
    {
        if (tracker == EditModel?.ChangeTracker) return;
        if (tracker is not null) tracker.Changed -= OnTrackerChanged;
        tracker = EditModel?.ChangeTracker;
        if (tracker is not null) tracker.Changed += OnTrackerChanged;
    }

    private void OnTrackerChanged() => InvokeAsync(StateHasChanged);

    public void Dispose()
    {
        if (tracker is not null) tracker.Changed -= OnTrackerChanged;
        tracker = null;
    }

    public void ApplyChanges()
    {
        if (EditModel is null || Solution is null) return;
        editorService.ApplyChange(Solution, EditModel);
        EditModel.ChangeTracker?.Reset();
        appState.AddPendingSolution(Solution);
        InvokeAsync(StateHasChanged);
    }
}
