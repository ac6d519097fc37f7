/*
 * Renders a SaveFileAction's Path, FileName and FileData parameters, each through a
 * DebugPelvevanParameterViewerComponent with a fixed label in place of the parameter's own name. A
 * null action renders nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    /// <summary>
    /// Panel for a file save step: where the file goes and what it holds.
    /// </summary>
    public class SaveActionDebugSettingComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public SaveFileAction SaveAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (SaveAction == null) return;
            // Each viewer uses three sequence numbers (open, Parameter, ParameterName), hence 0, 3
            // and 6 for the three child components.
            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(0);
            // A null Path still opens a viewer, which then renders nothing itself, so only the
            // Folder row drops out.
            builder.AddComponentParameter(1, "Parameter", SaveAction.Path);
            builder.AddComponentParameter(2, "ParameterName", "Folder");
            builder.CloseComponent();
            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(3);
            builder.AddComponentParameter(4, "Parameter", SaveAction.FileName);
            builder.AddComponentParameter(5, "ParameterName", "File Name");
            builder.CloseComponent();
            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(6);
            builder.AddComponentParameter(7, "Parameter", SaveAction.FileData);
            builder.AddComponentParameter(8, "ParameterName", "File Data");
            builder.CloseComponent();
        }
    }
}
