using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    /// <summary>
    /// Panel for a method call: the called method, whether the call is active and its breakpoint.
    /// </summary>
    public class MethodCallerActionDebugSettingInfoComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public MethodCallerAction MethodCallerAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (MethodCallerAction == null) return;
            Row(builder, 0, "Method", MethodCallerAction.MethodName);
            Row(builder, 1, "Active", MethodCallerAction.IsActive);
            Row(builder, 2, "Breakpoint", MethodCallerAction.BreakpointPosition?.ToString() ?? "None");
        }

        private static void Row(RenderTreeBuilder builder, int sequence, string name, object value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row-item");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "name");
            builder.AddContent(4, name);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "value");
            builder.AddContent(7, value?.ToString() ?? "");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
