using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Application;
using Pelvevan.Models.Actions;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions;

/// <summary>
/// The side of a debug run that the action flow reports to: before (or after) an action with a
/// breakpoint, the run calls Break and waits until the editor answers with a BreakpointResult.
/// Cancellation ends the run.
/// </summary>
public class ActionDebugRun
{
    public ActionDebugRun(IAction action)
    {
        Action = action;
    }

    public IAction Action { get; }

    public CancellationTokenSource Cancellation { get; } = new();

    /// <summary>Raised at a breakpoint with the action, the position and the answer to complete.</summary>
    public Action<IAction, BreakpointPosition?, TaskCompletionSource<BreakpointResult>, CancellationTokenSource> OnBreakpointHit { get; set; }

    /// <summary>Pauses the run at the action until the editor answers.</summary>
    public async Task<BreakpointResult> Break(IAction action, BreakpointPosition? position)
    {
        if (Cancellation.IsCancellationRequested) return BreakpointResult.Stop;
        var answer = new TaskCompletionSource<BreakpointResult>(TaskCreationOptions.RunContinuationsAsynchronously);
        using var registration = Cancellation.Token.Register(() => answer.TrySetResult(BreakpointResult.Stop));
        OnBreakpointHit?.Invoke(action, position, answer, Cancellation);
        return await answer.Task;
    }
}

/// <summary>
/// The graph editor's view of a debug run (cascaded as "ActionDebugHandler"): which action the
/// run is paused at, and the debugger's commands (continue, step, step into a called method,
/// step out of it, next action, stop). Stepping into a method starts a child handler with Parent
/// set, whose graph the editor shows until the method's run finishes and steps out again.
/// </summary>
public class ActionDebugHandler
{
    private readonly IServiceProvider serviceProvider;
    private readonly PelvevanSolution solution;

    public ActionDebugHandler(IAction action, IServiceProvider serviceProvider, PelvevanSolution solution)
        : this(action, serviceProvider, solution, null)
    {
    }

    public ActionDebugHandler(IAction action, IServiceProvider serviceProvider, PelvevanSolution solution, ActionDebugRun run)
    {
        Action = action;
        this.serviceProvider = serviceProvider;
        this.solution = solution;
        Run = run ?? new ActionDebugRun(action);
        if (run == null)
        {
            // A child run is wired by the graph editor when it steps in; the main run reports here.
            Run.OnBreakpointHit += (hitAction, position, answer, cancellation) =>
            {
                DebuggingAction = hitAction;
                BreakpointPosition = position;
                TaskCompletionSource = answer;
                BreakPointActive = true;
                DebugMode = true;
                ActionRunning = true;
                OnDebugStatusChange?.Invoke();
                OnBreakpointHit?.Invoke(hitAction, position, cancellation);
            };
        }
    }

    public IAction Action { get; }

    public ActionDebugRun Run { get; }

    public ActionDebugHandler Parent { get; set; }

    /// <summary>The action the run is paused at (null when it is not paused).</summary>
    public IAction DebuggingAction { get; set; }

    public BreakpointPosition? BreakpointPosition { get; set; }

    /// <summary>The answer the paused run waits for.</summary>
    public TaskCompletionSource<BreakpointResult> TaskCompletionSource { get; set; }

    public bool BreakPointActive { get; set; }

    /// <summary>True while a debug run is going on; the graph then hides the edit buttons.</summary>
    public bool DebugMode { get; set; }

    public bool ActionRunning { get; set; }

    public Action OnDebugStatusChange { get; set; }

    public Action<IAction, BreakpointPosition?, CancellationTokenSource> OnBreakpointHit { get; set; }

    /// <summary>Raised with the called method, its run, a signal to set once its graph is shown, and the cancellation.</summary>
    public Action<IAction, ActionDebugRun, TaskCompletionSource<bool>, CancellationTokenSource> OnStepIntoInitated { get; set; }

    /// <summary>Raised on the parent when a stepped-into method's run finished.</summary>
    public Action<TaskCompletionSource<bool>, CancellationTokenSource> OnStepOut { get; set; }

    public Action OnActionFinished { get; set; }

    public Task ContinueDebugging() => Resume(BreakpointResult.Continue);

    public Task NextStep() => Resume(BreakpointResult.Step);

    public Task NextAction() => Resume(BreakpointResult.NextAction);

    /// <summary>The stepped-into method runs on to its end, where Finished returns to its caller.</summary>
    public Task StepOut() => Resume(BreakpointResult.StepOut);

    /// <summary>
    /// At a method call, opens the called method's graph with a child run before the run goes on
    /// into it; anywhere else it is a plain step.
    /// </summary>
    public async Task StepInto()
    {
        var method = CalledMethod();
        if (method == null)
        {
            await Resume(BreakpointResult.Step);
            return;
        }
        var shown = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        OnStepIntoInitated?.Invoke(method, new ActionDebugRun(method), shown, Run.Cancellation);
        if (OnStepIntoInitated != null) await shown.Task;
        await Resume(BreakpointResult.StepIn);
    }

    public async Task StopAction()
    {
        Run.Cancellation.Cancel();
        await Resume(BreakpointResult.Stop);
        await Finished();
    }

    /// <summary>
    /// Called when the run of this handler's action ends: a stepped-into method returns to its
    /// caller's graph, the main run ends debugging.
    /// </summary>
    public async Task Finished()
    {
        BreakPointActive = false;
        DebuggingAction = null;
        ActionRunning = false;
        if (Parent != null)
        {
            var back = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Parent.OnStepOut?.Invoke(back, Run.Cancellation);
            if (Parent.OnStepOut != null) await back.Task;
            return;
        }
        DebugMode = false;
        OnActionFinished?.Invoke();
        OnDebugStatusChange?.Invoke();
    }

    private Task Resume(BreakpointResult result)
    {
        BreakPointActive = false;
        TaskCompletionSource?.TrySetResult(result);
        TaskCompletionSource = null;
        OnDebugStatusChange?.Invoke();
        return Task.CompletedTask;
    }

    private IAction CalledMethod()
    {
        if (DebuggingAction is not MethodCallerAction caller || string.IsNullOrEmpty(caller.MethodId) || solution == null) return null;
        var solutionService = serviceProvider?.GetService<ISolutionService>();
        return solutionService?.GetSolutionConfigurations(solution)?.Actions?.OfType<MethodAction>().FirstOrDefault(x => x.ActionId == caller.MethodId);
    }
}
