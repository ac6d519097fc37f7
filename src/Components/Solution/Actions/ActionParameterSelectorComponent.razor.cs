/*
 * Shows one PelvevanParameter as a small two-column Type/Value table. The row itself is drawn by
 * ParameterRowComponent, which gets the cascaded business entity, shows only the value and has no
 * label.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions;

public class ActionParameterSelectorComponent : PelvevanSolutionComponentBase
{
    [Parameter] 
    public PelvevanParameter Parameter { get; set; }
    
    [CascadingParameter(Name = "BusinessEntity")] 
    public BusinessEntityEditModel? BSE { get; set; }

    [Parameter]
    public bool IsDynamicOnly { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Nothing is rendered until Parameter is supplied, so an empty table never appears.
        if (Parameter == null)
        {
            return;
        }

        builder.OpenElement(0, "table");
        builder.AddAttribute(1, "class", "table table-sm parameter-table");
        builder.OpenElement(2, "tbody");
        // The header row is fixed markup; only the value row below it depends on the parameter.
        builder.AddMarkupContent(3, "<tr><td><strong>Type</strong></td>\n                <td><strong>Value</strong></td></tr>\n            ");
        builder.OpenComponent<ParameterRowComponent>(4);
        builder.AddComponentParameter(5, "BSE", BSE);
        builder.AddComponentParameter(6, "ValueOnly", true);
        builder.AddComponentParameter(7, "Parameter", Parameter);
        builder.AddComponentParameter(8, "ShowLabel", false);
        // The child gets IsDynamicOnly under its own IsConstraint name.
        builder.AddComponentParameter(9, "IsConstraint", IsDynamicOnly);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }
}
