using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    /// <summary>
    /// Panel for a loop: the list it walks through and how many condition groups filter its items.
    /// </summary>
    public class LoopActionsDebugSecurityInfoComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public LoopAction LoopAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (LoopAction == null) return;
            Row(builder, 0, "Loop Over", LoopAction.IncomingVariableMeta?.FirstOrDefault(x => x.ID == LoopAction.LoopTarget)?.Name ?? LoopAction.LoopTarget);
            Row(builder, 1, "Conditions", LoopAction.OrConstraint?.Count ?? 0);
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
