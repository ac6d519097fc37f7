/*
 * Lists the Title and Message of an alert action for debugging. Each value is handed to a
 * parameter viewer component together with its display label.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting;

public class AlertActionDebugSettingComponent : PelvevanSolutionComponentBase
{
    [Parameter]
    public AlertAction AlertAction { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The two viewer blocks start at sequence numbers 0 and 4. AlertAction must be set,
        // because both of its properties are read during render.
        builder.OpenComponent<DebugPelvevanParameterViewerComponent>(0);
        builder.AddComponentParameter(1, "Parameter", AlertAction.Title);
        builder.AddComponentParameter(2, "ParameterName", "Title");
        builder.CloseComponent();

        builder.OpenComponent<DebugPelvevanParameterViewerComponent>(4);
        builder.AddComponentParameter(5, "Parameter", AlertAction.Message);
        builder.AddComponentParameter(6, "ParameterName", "Message");
        builder.CloseComponent();
    }
}
