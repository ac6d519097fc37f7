/*
 * Lists each local variable a SetVariableAction sets as one name/value row through
 * DebugSettingRows.Row.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;
using static Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting.DebugSettingRows;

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
            // A null LocalVariablesMeta is replaced by an empty list, so the panel shows no rows
            // instead of failing.
            foreach (var variable in SetVariableAction.LocalVariablesMeta ?? new List<ActionVariableMeta>())
            {
                // The counter gives each row its own region sequence. Because Row opens a region,
                // its inner numbers 0 to 7 repeat for every row without clashing.
                Row(builder, sequence++, variable.Name, variable.Variable);
            }

        }
    }
}
