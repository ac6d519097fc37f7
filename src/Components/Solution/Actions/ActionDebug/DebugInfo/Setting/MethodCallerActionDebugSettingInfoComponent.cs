/*
 * Shows three rows for a MethodCallerAction through DebugSettingRows.Row: MethodName, IsActive and
 * BreakpointPosition. Nothing renders for a null action.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;
using static Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting.DebugSettingRows;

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
            // Row turns the value into text with ToString, so IsActive shows as True or False.
            Row(builder, 1, "Active", MethodCallerAction.IsActive);
            // A null BreakpointPosition shows "None" instead of the empty text Row would give.
            Row(builder, 2, "Breakpoint", MethodCallerAction.BreakpointPosition?.ToString() ?? "None");
        }
    }
}
