/*
 * Renders a three-column table (name, empty spacer, input) with one row per required action
 * parameter, choosing the kind of input from each parameter's variable type. BuildRenderTree walks
 * RequiredParameters in list order, and BuildParameterRow sends each one to a row builder. Rows
 * that offer an input write the chosen value straight into that parameter's Variable property
 * through a callback, so edits land on the same ActionVariableMeta objects the parent passed in.
 * Each row builder opens its own render region, so its sequence numbers can restart at zero.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Pelvevan.Blazor.Editor.Components.General.PelvevanVariable;
using Pelvevan.BusinessControllers;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Services.EditorServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug;

public class ActionDebugRequiredParametersComponent : PelvevanSolutionComponentBase
{
    /// <summary>
    /// Markup for the empty middle spacer cell, shared by most row builders. Because it is added as
    /// markup, it is emitted as raw HTML rather than escaped text.
    /// </summary>
    private const string EmptyCellMarkup = "\n                        <td></td>\n\n                        ";

    [Inject] private IPelvevanBusinessEntityEditService sbeES { get; set; } = null!;
        
    /// <summary>
    /// Rows render in this list's order. A null list makes the foreach in BuildRenderTree throw.
    /// </summary>
    [Parameter] public List<ActionVariableMeta> RequiredParameters { get; set; } = null!;
    /// <summary>
    /// Passed to the dropdown components, and queried for candidate variables in
    /// BuildVariableDropdownRow.
    /// </summary>
    [Parameter] public IAction Action { get; set; } = null!;
    [Parameter] public Dictionary<string, object>? StartingValues { get; set; } = null;
    
    private List<ActionVariableMeta> incomingBusinessEntityMeta = new();
    private List<ActionVariableMeta> incomingBusinessListEntityMeta = new();

    protected override void OnParametersSet()
    {
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The table shell and header use fixed sequence numbers 0 to 3. Row content lives inside
        // per-row regions, so it cannot collide with these numbers.
        builder.OpenElement(0, "table");
        builder.AddAttribute(1, "class", "table");
        builder.AddMarkupContent(2, "<thead><tr><th width=\"20%\">Required Parameters</th>\n            <th width=\"15%\"></th>\n            <th width=\"65%\">Available Parameters</th></tr></thead>\n    ");
        builder.OpenElement(3, "tbody");
        foreach (var parameter in RequiredParameters)
        {
            BuildParameterRow(builder, parameter);
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildParameterRow(RenderTreeBuilder builder, ActionVariableMeta parameter)
    {
        // Types not listed here fall to the default branch. A null Type matches no case either, so
        // it also gets the not-implemented row.
        switch (parameter.Type)
        {
            case ActionVariableTypes.String:
            case ActionVariableTypes.Integer:
                BuildTextboxRow(builder, parameter);
                break;
            case ActionVariableTypes.Object:
            case ActionVariableTypes.Dynamic:
            case ActionVariableTypes.Json:
                BuildNameOnlyRow(builder, parameter);
                break;
            case ActionVariableTypes.DataTable:
            case ActionVariableTypes.DataSet:
            case ActionVariableTypes.DataRow:
                BuildDataSourceDropdownRow(builder, parameter);
                break;
            case ActionVariableTypes.StringList:
            case ActionVariableTypes.DateTime:
            case ActionVariableTypes.Guid:
            case ActionVariableTypes.Double:
            case ActionVariableTypes.Boolean:
            case ActionVariableTypes.Long:
            case ActionVariableTypes.Byte:
            case ActionVariableTypes.Decimal:
            case ActionVariableTypes.Char:
                BuildVariableDropdownRow(builder, parameter);
                break;
            case ActionVariableTypes.BusinessEntity:
                BuildBusinessEntityRow(builder, parameter);
                break;
            case ActionVariableTypes.BusinessEntityList:
                BuildBusinessEntityListRow(builder, parameter);
                break;
            default:
                BuildNotImplementedRow(builder, parameter);
                break;
        }
    }

    /// <summary>
    /// A parameter named Count of type Integer shows as "Count (Integer)". A null Type leaves the
    /// brackets empty.
    /// </summary>
    private static string DisplayName(ActionVariableMeta parameter) => $"{parameter.Name} ({parameter.Type})";

    /// <summary>
    /// Uses two sequence numbers, sequence and sequence + 1, so a caller passing 8 must not reuse
    /// 9. The lambda captures this specific parameter, so each row updates only its own Variable.
    /// </summary>
    private void AddValueBinding(RenderTreeBuilder builder, int sequence, ActionVariableMeta parameter)
    {
        builder.AddComponentParameter(sequence, "Value", parameter.Variable);
        builder.AddComponentParameter(sequence + 1, "ValueChanged", EventCallback.Factory.Create<string>(this, value => parameter.Variable = value));
    }

    /// <summary>
    /// Binds through the textbox's Text/TextChanged pair rather than AddValueBinding, because this
    /// component takes Text instead of Value.
    /// </summary>
    private void BuildTextboxRow(RenderTreeBuilder builder, ActionVariableMeta parameter)
    {
        // Each row kind uses a distinct region number (10 to 70). Its inner sequence numbers 0..n
        // are scoped to that region, and rows of different kinds are not treated as the same
        // structure when diffing.
        builder.OpenRegion(10);
        builder.OpenElement(0, "tr");
        builder.OpenElement(1, "td");
        builder.AddContent(2, DisplayName(parameter));
        builder.CloseElement();
        builder.AddMarkupContent(3, "\n                        <td></td>\n                        ");
        builder.OpenElement(4, "td");
        builder.OpenComponent<PelvevanDynamicVariableTextbox>(5);
        builder.AddComponentParameter(6, "Width", "100%");
        builder.AddComponentParameter(7, "Text", parameter.Variable);
        builder.AddComponentParameter(8, "TextChanged", EventCallback.Factory.Create<string>(this, value => parameter.Variable = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders only the name cell, with no spacer or input. Variable is never changed from this
    /// row.
    /// </summary>
    private void BuildNameOnlyRow(RenderTreeBuilder builder, ActionVariableMeta parameter)
    {
        builder.OpenRegion(20);
        builder.OpenElement(0, "tr");
        builder.OpenElement(1, "td");
        builder.AddContent(2, DisplayName(parameter));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void BuildDataSourceDropdownRow(RenderTreeBuilder builder, ActionVariableMeta parameter)
    {
        builder.OpenRegion(30);
        builder.OpenElement(0, "tr");
        builder.OpenElement(1, "td");
        builder.AddContent(2, DisplayName(parameter));
        builder.CloseElement();
        builder.AddMarkupContent(3, EmptyCellMarkup);
        builder.OpenElement(4, "td");
        builder.OpenComponent<ActionVariableDropdownList>(5);
        builder.AddComponentParameter(6, "Action", Action);
        // Marks the dropdown as a data-source picker and gives it no explicit DataSource list,
        // unlike BuildVariableDropdownRow.
        builder.AddComponentParameter(7, "IsDataSource", true);
        AddValueBinding(builder, 8, parameter);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void BuildVariableDropdownRow(RenderTreeBuilder builder, ActionVariableMeta parameter)
    {
        // Only non-null types listed in the switch reach this method, so this is the parameter's
        // real type rather than a fallback.
        var type = parameter.Type.GetValueOrDefault();

        builder.OpenRegion(40);
        builder.OpenElement(0, "tr");
        builder.OpenElement(1, "td");
        builder.AddContent(2, DisplayName(parameter));
        builder.CloseElement();
        builder.AddMarkupContent(3, EmptyCellMarkup);
        builder.OpenElement(4, "td");
        builder.OpenComponent<ActionVariableDropdownList>(5);
        builder.AddComponentParameter(6, "Action", Action);
        // Offers only the action's variables whose type matches the parameter. For example, a Guid
        // parameter lists only Guid variables. The list is recomputed on every render.
        builder.AddComponentParameter(7, "DataSource", Action.GetActionVariables(null, false).Where(av => av.Type.GetValueOrDefault() == type).ToList());
        AddValueBinding(builder, 8, parameter);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private void BuildBusinessEntityRow(RenderTreeBuilder builder, ActionVariableMeta parameter)
    {
        builder.OpenRegion(50);
        builder.OpenElement(0, "tr");
        builder.OpenElement(1, "td");
        builder.AddContent(2, DisplayName(parameter));
        // The entity name is appended in bold inside the name cell, after the display name.
        builder.AddMarkupContent(3, "\n                            ");
        builder.OpenElement(4, "strong");
        builder.AddContent(5, parameter.BusinessEntityName);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(6, EmptyCellMarkup);
        builder.OpenElement(7, "td");
        builder.OpenComponent<ActionDebugControllerSelectorComponent>(8);
        builder.AddComponentParameter(9, "ControllerName", parameter.BusinessEntityName);
        // Selecting an entity stores the string form of its key property value as the parameter's
        // Variable, not the entity itself.
        builder.AddComponentParameter(10, "OnSbeSelection", EventCallback.Factory.Create<PelvevanBusinessEntity>(this, sbe => parameter.Variable = sbe.Data.KeyProperty.ValueToString));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Shows the name and the italic entity name, then fills the spacer and input columns with
    /// empty cells. Variable is never set from this row.
    /// </summary>
    private void BuildBusinessEntityListRow(RenderTreeBuilder builder, ActionVariableMeta parameter)
    {
        builder.OpenRegion(60);
        builder.OpenElement(0, "tr");
        builder.OpenElement(1, "td");
        builder.AddContent(2, DisplayName(parameter));
        builder.AddContent(3, " ");
        builder.OpenElement(4, "i");
        builder.AddContent(5, parameter.BusinessEntityName);
        builder.CloseElement();
        builder.CloseElement();
        // A single markup block emits both the spacer cell and the empty input cell, keeping the
        // row at three columns.
        builder.AddMarkupContent(6, "\n                        <td></td>\n\n                        <td></td>");
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Reached for any type not handled in BuildParameterRow, including a null Type. The third cell
    /// carries the fixed notice instead of an input.
    /// </summary>
    private void BuildNotImplementedRow(RenderTreeBuilder builder, ActionVariableMeta parameter)
    {
        builder.OpenRegion(70);
        builder.OpenElement(0, "tr");
        builder.OpenElement(1, "td");
        builder.AddAttribute(2, "valign", "middle");
        builder.AddContent(3, DisplayName(parameter));
        builder.CloseElement();
        builder.AddMarkupContent(4, EmptyCellMarkup);
        builder.AddMarkupContent(5, "<td valign=\"middle\">\n                            Type is not implemented yet!\n\n                        </td>");
        builder.CloseElement();
        builder.CloseRegion();
    }
}
