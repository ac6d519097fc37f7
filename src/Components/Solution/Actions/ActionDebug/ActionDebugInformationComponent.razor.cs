/*
 * Renders the debugger panel for an action. It has a details area that shows the handler's current
 * debugging action and a footer of control buttons. The cascading ActionDebugHandler holds the
 * shared debug state, and the render reads its DebuggingAction, BreakPointActive and Parent to
 * decide which buttons appear and whether they are enabled. Each button's click passes a
 * BreakpointResult to NextDebugAction, which forwards it to the matching handler method and awaits
 * it.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugIcons;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug;

/// <summary>
/// Builds its markup directly in BuildRenderTree with fixed sequence numbers. Each call site keeps
/// its own literal so Blazor's diffing can match elements across renders even when the optional
/// buttons appear or disappear.
/// </summary>
public class ActionDebugInformationComponent : PelvevanSolutionComponentBase
{
    /// <summary>
    /// Supplied by an ancestor through a named cascading value. The render code dereferences it
    /// with no null check, so it must be present whenever Action is non-null.
    /// </summary>
    [CascadingParameter(Name = nameof(ActionDebugHandler))]
    public ActionDebugHandler? ActionDebugHandler { get; set; }

    /// <summary>
    /// Acts only as a gate: when it is null nothing renders. Otherwise its value is not read,
    /// because the details area shows the handler's DebuggingAction instead.
    /// </summary>
    [Parameter]
    public IAction? Action { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // An empty render tree leaves the component showing nothing until Action is set.
        if (Action == null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "debug-info-container");

        // Details of the action that is being debugged
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "debug-info");
        builder.OpenComponent<DebugInfoComponent>(4);
        // The null-forgiving operator here is the only guard on the handler, and the later uses in
        // this method rely on it.
        builder.AddComponentParameter(5, "Action", ActionDebugHandler!.DebuggingAction);
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(6, "\n        ");

        // Debug controls
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "debug-footer");

        builder.OpenElement(9, "button");
        builder.AddAttribute(10, "class", "btn btn-success continue");
        builder.AddAttribute(11, "title", "Continue");
        // Stepping buttons are disabled unless the handler reports an active breakpoint, so
        // BreakPointActive false yields disabled true.
        builder.AddAttribute(12, "disabled", !ActionDebugHandler.BreakPointActive);
        // The lambda fixes which result this button sends, and the factory binds the callback to
        // this component as its receiver.
        builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NextDebugAction(BreakpointResult.Continue)));
        builder.OpenComponent<ContinueIcon>(14);
        builder.CloseComponent();
        builder.CloseElement();

        // Step in appears only for a method call paused before it runs. A null BreakpointPosition
        // becomes the enum's default value through GetValueOrDefault.
        if (ActionDebugHandler.DebuggingAction is MethodCallerAction methodCallerAction
            && methodCallerAction.BreakpointPosition.GetValueOrDefault() == BreakpointPosition.Before)
        {
            builder.OpenElement(15, "button");
            builder.AddAttribute(16, "title", "Step in");
            builder.AddAttribute(17, "class", "btn");
            builder.AddAttribute(18, "disabled", !ActionDebugHandler.BreakPointActive);
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NextDebugAction(BreakpointResult.StepIn)));
            builder.OpenComponent<StepInIcon>(20);
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Step out appears only when the handler's Parent is set.
        if (ActionDebugHandler.Parent != null)
        {
            builder.OpenElement(21, "button");
            builder.AddAttribute(22, "title", "Step out");
            builder.AddAttribute(23, "class", "btn");
            builder.AddAttribute(24, "disabled", !ActionDebugHandler.BreakPointActive);
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NextDebugAction(BreakpointResult.StepOut)));
            builder.OpenComponent<StepOutIcon>(26);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(27, "button");
        builder.AddAttribute(28, "title", "Next Step");
        builder.AddAttribute(29, "class", "btn");
        builder.AddAttribute(30, "disabled", !ActionDebugHandler.BreakPointActive);
        builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NextDebugAction(BreakpointResult.Step)));
        builder.OpenComponent<NextStepIcon>(32);
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(33, "\n            ");

        builder.OpenElement(34, "button");
        builder.AddAttribute(35, "title", "Next Action");
        builder.AddAttribute(36, "class", "btn");
        builder.AddAttribute(37, "disabled", !ActionDebugHandler.BreakPointActive);
        builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NextDebugAction(BreakpointResult.NextAction)));
        builder.OpenComponent<NextActionIcon>(39);
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(40, "\n            ");

        // Stop carries no disabled attribute, so it stays clickable even without an active
        // breakpoint.
        builder.OpenElement(41, "button");
        builder.AddAttribute(42, "title", "Stop");
        builder.AddAttribute(43, "class", "btn btn-danger btn-stop");
        builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NextDebugAction(BreakpointResult.Stop)));
        builder.OpenComponent<StopIcon>(45);
        builder.CloseComponent();
        builder.CloseElement();

        // Closes the footer div, then the outer container opened at the start of the render.
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Maps each control's result to one handler call and awaits it, and any value outside these
    /// six cases does nothing. The NextAction branch uses break, which ends the method the same way
    /// as the returns.
    /// </summary>
    private async Task NextDebugAction(BreakpointResult breakpointResult)
    {
        switch (breakpointResult)
        {
            case BreakpointResult.Continue:
                await ActionDebugHandler.ContinueDebugging();
                return;
            case BreakpointResult.Stop:
                await ActionDebugHandler.StopAction();
                return;
            case BreakpointResult.Step:
                await ActionDebugHandler.NextStep();
                return;
            case BreakpointResult.StepIn:
                await ActionDebugHandler.StepInto();
                return;
            case BreakpointResult.StepOut:
                await ActionDebugHandler.StepOut();
                return;
            case BreakpointResult.NextAction:
                await ActionDebugHandler.NextAction();
                break;
        }
    }
}
