using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.NodeGraph;

/// <summary>
/// While a debug run is paused at an entity form (create or update form), shows the form's
/// values; Submit continues the run, Cancel ends it as a user closing the form would.
/// </summary>
public partial class DebugSbeSubmitForm : PelvevanSolutionComponentBase
{
    [CascadingParameter(Name = "ActionDebugHandler")] public ActionDebugHandler ActionDebugHandler { get; set; }

    private EntityActionBase FormAction
    {
        get
        {
            if (ActionDebugHandler?.BreakPointActive != true) return null;
            return ActionDebugHandler.DebuggingAction is CreateEntityFormAction or UpdateEntityFormAction
                ? (EntityActionBase)ActionDebugHandler.DebuggingAction
                : null;
        }
    }

    private System.Collections.ObjectModel.ObservableCollection<PelvevanParameter> Parameters => FormAction switch
    {
        CreateEntityFormAction create => create.CreateParameters?.Parameters ?? new(),
        _ => new()
    };

    private Task Submit() => ActionDebugHandler.ContinueDebugging();

    private Task Cancel() => ActionDebugHandler.StopAction();
}
