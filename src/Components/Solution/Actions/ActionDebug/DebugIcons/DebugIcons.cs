using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugIcons
{
    // The icons of the debugger's buttons (ActionDebugInformationComponent).

    /// <summary>A Font Awesome icon, named by its classes.</summary>
    public abstract class DebugIcon : ComponentBase
    {
        protected abstract string IconClass { get; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "i");
            builder.AddAttribute(1, "class", IconClass);
            builder.AddAttribute(2, "aria-hidden", "true");
            builder.CloseElement();
        }
    }

    /// <summary>Icon of the "Continue to the next breakpoint" button.</summary>
    public class ContinueIcon : DebugIcon
    {
        protected override string IconClass => "fas fa-play";
    }

    /// <summary>Icon of the "Stop the run" button.</summary>
    public class StopIcon : DebugIcon
    {
        protected override string IconClass => "fas fa-stop";
    }

    /// <summary>Icon of the "Step into the called method" button.</summary>
    public class StepInIcon : DebugIcon
    {
        protected override string IconClass => "fas fa-sign-in-alt";
    }

    /// <summary>Icon of the "Step out to the caller" button.</summary>
    public class StepOutIcon : DebugIcon
    {
        protected override string IconClass => "fas fa-sign-out-alt";
    }

    /// <summary>Icon of the "Next step" button.</summary>
    public class NextStepIcon : DebugIcon
    {
        protected override string IconClass => "fas fa-step-forward";
    }

    /// <summary>Icon of the "Run to the next action" button.</summary>
    public class NextActionIcon : DebugIcon
    {
        protected override string IconClass => "fas fa-fast-forward";
    }
}
