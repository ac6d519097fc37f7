/*
 * Renders the debug rows for a user action: four setting rows through the statically imported Row
 * helper, then the action's display label in a DebugPelvevanParameterViewerComponent under the
 * name "Label".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;
using static Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting.DebugSettingRows;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    /// <summary>
    /// Panel for a user action: the controller whose screen shows it, how it runs and its label.
    /// </summary>
    public class UserActionSettingDebugInfoComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public UserAction UserAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no action bound the component renders nothing at all, not even empty rows.
            if (UserAction == null) return;
            // A null or empty TargetController is shown as "(every controller)" rather than as a
            // blank value.
            Row(builder, 0, "Controller", string.IsNullOrEmpty(UserAction.TargetController) ? "(every controller)" : UserAction.TargetController);
            Row(builder, 1, "Published", UserAction.Published);
            Row(builder, 2, "Run Type", UserAction.ActionRunType);
            Row(builder, 3, "Cancel On Error", UserAction.CancelOnError);
            // The literal sequence numbers stay fixed in source order, which Blazor's render-tree
            // diff relies on to match frames across renders.
            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(4);
            builder.AddComponentParameter(5, "Parameter", UserAction.DisplayLabel);
            builder.AddComponentParameter(6, "ParameterName", "Label");
            builder.CloseComponent();
        }
    }
}
