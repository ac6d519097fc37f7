/*
 * Renders the editor for a download action as two cards, one for the file name and one for the
 * file data. Each card holds one value-only parameter row. The row sits inside a cascading list of
 * editor suggestions fetched for that field. OnParametersSet swaps any null parameter for an empty
 * one before the first render, so both rows are always drawn. Only the file-data row also gets the
 * action and a filtered list of incoming variables to choose from.
 */
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Popups;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.DownloadActions;

public class DownloadActionEditComponent : PelvevanSolutionComponentBase
{
    [Parameter]
    public DownloadAction DownloadAction { get; set; }

    [Inject]
    private IActionEditService actionEditService { get; set; } = null!;

    [Inject]
    private IActionTemplateService atService { get; set; } = null!;

    /// <summary>
    /// Blazor's diffing matches frames by sequence number, and the two cards use separate ranges
    /// (0–4 and 20–24). The helper uses the same 30–45 range for both calls, each time inside its
    /// own parent element.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "edit-card");
        builder.AddMarkupContent(2, "<div class=\"card-header\"><div><label>File Name: </label></div></div>");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "card-element");
        if (DownloadAction.FileName != null)
        {
            // FileName is never null here after OnParametersSet, and FileData is initialised
            // there as well.
            RenderParameterTable(builder, DownloadAction.FileName, "File name", false);
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "edit-card");
        builder.AddMarkupContent(22, "<div class=\"card-header\"><div><label>Select File</label></div></div>");
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "card-element");
        if (DownloadAction.FileData != null)
        {
            RenderParameterTable(builder, DownloadAction.FileData, "File data", true);
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// GetSuggestions is called again on every render, with suggestionName as the only entry in its
    /// list. When useActionVariables is true, the row also receives the action and the filtered
    /// variable list. Otherwise the row edits a plain value.
    /// </summary>
    private void RenderParameterTable(RenderTreeBuilder builder, PelvevanParameter parameter, string suggestionName, bool useActionVariables)
    {
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "w-100");
        builder.OpenComponent<CascadingValue<List<MonacoSuggestionModel>>>(32);
        // Descendants read the suggestions by the cascade name "SuggestionVariables", so this name
        // must match the one the receiving components expect.
        builder.AddComponentParameter(33, "Name", "SuggestionVariables");
        builder.AddComponentParameter(34, "Value", actionEditService.GetSuggestions(Solution, DownloadAction, new List<string> { suggestionName }));
        builder.AddComponentParameter(35, "ChildContent", (RenderFragment)(table =>
        {
            table.OpenElement(36, "table");
            table.AddAttribute(37, "class", "table table-sm parameter-table");
            table.OpenElement(38, "tbody");
            table.OpenComponent<ParameterRowComponent>(39);
            table.AddComponentParameter(40, "ValueOnly", true);
            table.AddComponentParameter(41, "Parameter", parameter);
            table.AddComponentParameter(42, "ShowLabel", false);
            table.AddComponentParameter(43, "IsConstraint", false);
            if (useActionVariables)
            {
                table.AddComponentParameter(44, "Action", (IAction)DownloadAction);
                table.AddComponentParameter(45, "ActionVariableDataSource", GetActionDataSource());
            }
            table.CloseComponent();
            table.CloseElement();
            table.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Blazor calls this whenever parameters are set, before rendering. The ??= only creates a
    /// parameter where one is missing. An existing parameter is kept, so edits made in the rows
    /// stay on the DownloadAction object itself.
    /// </summary>
    protected override void OnParametersSet()
    {

        DownloadAction.FileName ??= new PelvevanParameter();
        DownloadAction.FileData ??= new PelvevanParameter();

    }
    private List<ActionVariableMeta> GetActionDataSource()
    {
        // Keeps only incoming variables of type JObject, JArray, JToken or Stream. For example,
        // with incoming variables typed String, Stream and JArray, only the Stream and JArray ones
        // are offered.
        var dataSource = DownloadAction.IncomingCascadedVariablesMeta.Where(x => x.Type == ActionVariableTypes.JObject || x.Type == ActionVariableTypes.JArray || x.Type == ActionVariableTypes.JToken || x.Type == ActionVariableTypes.Stream).ToList();
        return dataSource;
    }
}
