using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.NodeGraph;

/// <summary>
/// While a debug run is paused at a user input form, shows the form's fields for the values the
/// run goes on with; Submit continues the run, Stop ends it.
/// </summary>
public partial class InputActionForm : PelvevanSolutionComponentBase
{
    [CascadingParameter(Name = "ActionDebugHandler")] public ActionDebugHandler ActionDebugHandler { get; set; }

    private InputAction Input => ActionDebugHandler?.BreakPointActive == true ? ActionDebugHandler.DebuggingAction as InputAction : null;

    private Task Submit() => ActionDebugHandler.ContinueDebugging();

    private Task Stop() => ActionDebugHandler.StopAction();
}
