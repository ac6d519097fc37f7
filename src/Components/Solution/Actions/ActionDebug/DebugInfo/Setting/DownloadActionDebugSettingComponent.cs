/*
 * Renders the debug view of a download step, showing the file name parameter through the shared
 * viewer and a "Selected File" row. That row shows either a resolved variable name or the raw file
 * data value.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting;

public class DownloadActionDebugSettingComponent : PelvevanSolutionComponentBase
{
    [Parameter]
    public DownloadAction DownloadAction { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "");
        builder.OpenComponent<DebugPelvevanParameterViewerComponent>(2);
        builder.AddComponentParameter(3, "Parameter", DownloadAction.FileName);
        builder.AddComponentParameter(4, "ParameterName", "File Name");
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(5, "\n\n");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "row-item");
        builder.AddMarkupContent(8, "<div class=\"name\">Selected File</div>");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "value");
        builder.AddContent(11, IncomingVariableValue());
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// When FileData refers to an action variable, its Value is an ID that is looked up among the
    /// cascaded variables to show that variable's name, or an empty string if none matches.
    /// </summary>
    private string IncomingVariableValue()
    {
        string result = "";
        if (DownloadAction.FileData.ParameterType == PelvevanParameterType.ActionVariable)
        {
            ActionVariableMeta meta = DownloadAction.IncomingCascadedVariablesMeta.FirstOrDefault(x => x.ID == DownloadAction.FileData.Value);
            if (meta != null)
            {
                result = meta.Name;
            }

            return result;
        }

        // For any other parameter type the stored value is shown exactly as it is.
        return DownloadAction.FileData.Value;
    }
}
