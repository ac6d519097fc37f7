using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    /// <summary>
    /// Panel for a set-variable step: each variable it sets with its value.
    /// </summary>
    public class SetVariableActionDebugSettingComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public SetVariableAction SetVariableAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (SetVariableAction == null) return;
            var sequence = 0;
            foreach (var variable in SetVariableAction.LocalVariablesMeta ?? new List<ActionVariableMeta>())
            {
                Row(builder, sequence++, variable.Name, variable.Variable);
            }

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
