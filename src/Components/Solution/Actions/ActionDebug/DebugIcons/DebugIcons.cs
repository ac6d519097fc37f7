using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugIcons
{
    // The icons of the debugger's buttons (ActionDebugInformationComponent).

    /// <summary>Icon of the "Continue to the next breakpoint" button.</summary>
    public class ContinueIcon : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "i");
            builder.AddAttribute(1, "class", "fas fa-play");
            builder.AddAttribute(2, "aria-hidden", "true");
            builder.CloseElement();
        }
    }

    /// <summary>Icon of the "Stop the run" button.</summary>
    public class StopIcon : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "i");
            builder.AddAttribute(1, "class", "fas fa-stop");
            builder.AddAttribute(2, "aria-hidden", "true");
            builder.CloseElement();
        }
    }

    /// <summary>Icon of the "Step into the called method" button.</summary>
    public class StepInIcon : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "i");
            builder.AddAttribute(1, "class", "fas fa-sign-in-alt");
            builder.AddAttribute(2, "aria-hidden", "true");
            builder.CloseElement();
        }
    }

    /// <summary>Icon of the "Step out to the caller" button.</summary>
    public class StepOutIcon : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "i");
            builder.AddAttribute(1, "class", "fas fa-sign-out-alt");
            builder.AddAttribute(2, "aria-hidden", "true");
            builder.CloseElement();
        }
    }

    /// <summary>Icon of the "Next step" button.</summary>
    public class NextStepIcon : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "i");
            builder.AddAttribute(1, "class", "fas fa-step-forward");
            builder.AddAttribute(2, "aria-hidden", "true");
            builder.CloseElement();
        }
    }

    /// <summary>Icon of the "Run to the next action" button.</summary>
    public class NextActionIcon : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "i");
            builder.AddAttribute(1, "class", "fas fa-fast-forward");
            builder.AddAttribute(2, "aria-hidden", "true");
            builder.CloseElement();
        }
    }
}
