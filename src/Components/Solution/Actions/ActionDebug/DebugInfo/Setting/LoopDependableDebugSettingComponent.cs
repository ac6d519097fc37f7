/*
 * Shows an ILoopDependable step's DisplayName and Name as two rows through DebugSettingRows.Row,
 * or nothing when the step is null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;
using static Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting.DebugSettingRows;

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
            // 0 and 1 are region sequences. Row opens its own region, so the element numbers
            // inside each row do not clash between rows.
            Row(builder, 0, "Step", LoopDependable.DisplayName);
            Row(builder, 1, "Name", LoopDependable.Name);
        }
    }
}
