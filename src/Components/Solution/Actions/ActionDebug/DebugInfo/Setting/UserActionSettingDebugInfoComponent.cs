using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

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
            if (UserAction == null) return;
            Row(builder, 0, "Controller", string.IsNullOrEmpty(UserAction.TargetController) ? "(every controller)" : UserAction.TargetController);
            Row(builder, 1, "Published", UserAction.Published);
            Row(builder, 2, "Run Type", UserAction.ActionRunType);
            Row(builder, 3, "Cancel On Error", UserAction.CancelOnError);
            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(4);
            builder.AddComponentParameter(5, "Parameter", UserAction.DisplayLabel);
            builder.AddComponentParameter(6, "ParameterName", "Label");
            builder.CloseComponent();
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
