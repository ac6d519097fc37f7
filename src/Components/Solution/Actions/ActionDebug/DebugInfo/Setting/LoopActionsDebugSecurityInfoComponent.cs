/*
 * Shows two rows for a LoopAction through DebugSettingRows.Row: what the loop walks over and the
 * number of condition groups.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;
using static Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting.DebugSettingRows;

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
            // LoopTarget is matched against the ID of each incoming variable and that variable's
            // Name is shown. When IncomingVariableMeta is null or holds no matching ID, the raw
            // LoopTarget is shown instead.
            Row(builder, 0, "Loop Over", LoopAction.IncomingVariableMeta?.FirstOrDefault(x => x.ID == LoopAction.LoopTarget)?.Name ?? LoopAction.LoopTarget);
            // A missing OrConstraint list counts as 0.
            Row(builder, 1, "Conditions", LoopAction.OrConstraint?.Count ?? 0);
        }
    }
}
