/*
 * Shows the Source and Target of a NavigationAction's Navigation as two rows through
 * DebugSettingRows.Row. Nothing renders for a null action.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;
using static Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting.DebugSettingRows;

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
            // When Navigation is null both values are null, which Row shows as empty text, so the
            // two labelled rows still appear.
            Row(builder, 0, "Source", NavigationAction.Navigation?.Source);
            Row(builder, 1, "Target", NavigationAction.Navigation?.Target);
        }
    }
}
