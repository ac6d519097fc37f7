/*
 * Save button for a solution's configurations that enables itself only when unsaved edits exist
 * and writes them through the solution service on click. Each parameter update fetches the
 * configurations for the cascaded Solution. It moves the Changed subscription from any previous
 * tracker to the new one and clears the saved flag. Tracker events trigger re-renders so CanSave
 * stays current. Dispose unsubscribes and detaches the tracker.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Configuration;
using Pelvevan.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Services;
using System;
using System.Threading.Tasks;
using Pelvevan.Application;

namespace Pelvevan.Blazor.Editor.Components.General;

public partial class SaveSolutionConfigurationButton: PelvevanSolutionComponentBase
{
    [Inject] private ISolutionService  solutionService { get; set; } = null!;
    [Inject] private IToastService    toastService    { get; set; } = null!;
    [Inject] private IEditorAppState  appState        { get; set; } = null!;

    [CascadingParameter(Name = "Solution")] public PelvevanSolution? Solution { get; set; }

    private bool saved;
    private bool saving;
    private SolutionConfigurations SolutionConfigurations;   // created in OnParametersSet
    private IChangeTracker _tracker;                          // cache the tracker

    /// <summary>
    /// A missing tracker counts as nothing to save, because the null-conditional yields null, which
    /// is not equal to true.
    /// </summary>
    private bool CanSave => !saving && _tracker?.HasChanges == true;

    protected override void OnInitialized()
    {
    }

    protected override void OnParametersSet()
    {
        // detach any previous tracker/subscription
        if (_tracker is not null)
        {
            // Removing the handler first stops a replaced tracker from re-rendering this
            // component.
            _tracker.Changed -= ValueChanged;
        }

        SolutionConfigurations = Solution is null
            ? null
            : solutionService.GetSolutionConfigurations(Solution);

        _tracker = SolutionConfigurations?.ChangeTracker;
        if (_tracker is not null)
            _tracker.Changed += ValueChanged;

        // Reset UI state per component instance
        saved = false;
    }

    // Explicit user action (button click)
    public async Task ApplyChangesAsync()
    {
        if (!CanSave || Solution is null || SolutionConfigurations is null)
            return;

        try
        {
            saving = true;
            // Yielding lets Blazor render with saving set before the synchronous save runs, so the
            // button shows its busy state.
            await Task.Yield();
            
            solutionService.SaveSolutionConfigurations(Solution, SolutionConfigurations);
            saved = true;

            appState.InvokeSuccessNotification("Configuration saved!");
            
        }
        catch (Exception ex)
        {
            // Errors become an error toast instead of propagating, and saved is not set on this
            // path.
            toastService.ShowError($"Could not save configuration: {ex.Message}");
        }
        finally
        {
            saving = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Tracker events may arrive outside the renderer's context, so the re-render is dispatched
    /// through InvokeAsync.
    /// </summary>
    private void ValueChanged() => InvokeAsync(StateHasChanged);

    public void Dispose()
    {
        if (_tracker is not null) _tracker.Changed -= ValueChanged;

        if (SolutionConfigurations is not null)
        {
            SolutionConfigurations?.DetachTracker();
        }
    }
    
   
}
