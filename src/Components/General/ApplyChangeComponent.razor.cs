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
public partial class ApplyChangeComponent : PelvevanSolutionComponentBase
{
    [Inject] private IEditorService editorService { get; set; } = null!;
    [Inject] private IEditorAppState appState { get; set; } = null!;

    [Parameter] public IBaseEditModel EditModel { get; set; }

    public void ApplyChanges()
    {
        if (EditModel is null || Solution is null) return;
        editorService.ApplyChange(Solution, EditModel);
        EditModel.ChangeTracker?.Reset();
        appState.AddPendingSolution(Solution);
        InvokeAsync(StateHasChanged);
    }
}
