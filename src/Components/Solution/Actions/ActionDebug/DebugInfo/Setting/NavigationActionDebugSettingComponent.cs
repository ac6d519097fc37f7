using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    /// <summary>
    /// Panel for a navigation step: the address the user is sent to.
    /// </summary>
    public class NavigationActionDebugSettingComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public NavigationAction NavigationAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (NavigationAction == null) return;
            Row(builder, 0, "Source", NavigationAction.Navigation?.Source);
            Row(builder, 1, "Target", NavigationAction.Navigation?.Target);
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
