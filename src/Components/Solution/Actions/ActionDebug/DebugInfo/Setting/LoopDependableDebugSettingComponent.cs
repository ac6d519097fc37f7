using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    /// <summary>
    /// Panel for a break or continue step, which acts on the loop around it.
    /// </summary>
    public class LoopDependableDebugSettingComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public ILoopDependable LoopDependable { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (LoopDependable == null) return;
            Row(builder, 0, "Step", LoopDependable.DisplayName);
            Row(builder, 1, "Name", LoopDependable.Name);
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
