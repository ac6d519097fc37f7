/*
 * Lets the user edit a card's HTML content in a dynamic-variable input that offers editor
 * suggestions from two sources. GetSuggestions asks the action edit service for suggestions
 * against a temporary action that holds one business-entity variable, then appends one tag
 * suggestion per embeddable component. BuildRenderTree calls GetSuggestions on every render and
 * cascades the resulting list, plus the Html variable type, down to the input. The input's edits
 * are written straight into Card.HtmlContent, and the parent's OnValueChanged is raised through a
 * separate callback.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Pelvevan.Blazor.Editor.Components.General.PelvevanVariable;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.Enums;
using Pelvevan.Models.Template;
using Pelvevan.Security;
using Syncfusion.Blazor.Inputs;
using Pelvevan.Blazor.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Services.EditorServices;
using Pelvevan.Services.EditorServices.ActionEdit;

namespace Pelvevan.Blazor.Editor.Components.Solution.Cards;

public class CardHtmlEditComponent : PelvevanSolutionComponentBase
{
    [Inject] private IJSRuntime jsRuntime { get; set; } = null!;

    [Inject] private IComponentLoaderService componentLoaderService { get; set; } = null!;

    [Parameter] public BeCard Card { get; set; } = null!;

    [Inject] private IActionEditService actionEditService { get; set; } = null!;

    [CascadingParameter(Name = "SbeEditState")]
    public SbeEditState SbeEditState { get; set; } = null!;

    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel BusinessEntity { get; set; } = null!;

    [CascadingParameter(Name = "MainSbe")]
    public PelvevanBusinessEntity MainSbe { get; set; } = null!;

    [Parameter] public EventCallback OnValueChanged { get; set; }
    
    private List<string> CustomTags { get; set; }

    /// <summary>
    /// The list returned by the service is extended in place with component entries, so its
    /// contents are the service's suggestions followed by one entry per embeddable component. The
    /// method needs the cascaded BusinessEntity and SbeEditState to be set.
    /// </summary>
    public List<MonacoSuggestionModel> GetSuggestions()
    {
        // The action only carries variable metadata into the service call; this component keeps no
        // reference to it afterwards.
        var mockAction = new BaseAction();
        // Registers the current business entity as one local variable whose name, business-entity
        // name, source and source action all equal BusinessEntity.Name.
        mockAction.LocalVariablesMeta.Add(new ActionVariableMeta(
            mockAction, BusinessEntity.Name, 
            "BusinessEntityVariable", 
            "LocalBusinessEntity", 
            ActionVariableTypes.BusinessEntity)
        {
            BusinessEntityName = BusinessEntity.Name,
            Source = BusinessEntity.Name,
            SourceAction = BusinessEntity.Name
        });
        var suggestion = actionEditService.GetSuggestions(SbeEditState.Solution, mockAction, null);

        var components = componentLoaderService.GetBusinessEntityEmbeddableComponents();

        foreach (var component in components)
        {
            var mock = new MonacoSuggestionModel();
            // Name is always the bare tag, whatever the component's properties. InsertText below
            // differs depending on whether any property is required.
            mock.Name = $"<Component-{component.Name}>";

            if (component.Properties.Any(x => x.Required))
            {
                var requiredProperties = component.Properties.Where(x => x.Required).ToList();

                StringBuilder requiredPropertyNames = new StringBuilder();
                foreach (var prop in requiredProperties)
                {
                    // Each required property becomes a placeholder attribute followed by a space.
                    // For a component Chart with required Id and Type, the insert text is
                    // <Component-Chart Id="value" Type="value"  /> with two spaces before the
                    // slash.
                    requiredPropertyNames.Append($"{prop.Name}=\"value\" ");
                }

                mock.InsertText = $"<Component-{component.Name} {requiredPropertyNames.ToString()} />";
            }
            else
            {
                // With no required properties the tag is self-closed with no attributes, e.g.
                // <Component-Chart/>.
                mock.InsertText = $"<Component-{component.Name}/>";
            }

            suggestion.Add(mock);
        }

        return suggestion;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<List<MonacoSuggestionModel>>>(0);
        // GetSuggestions runs on every render, so the service call and the component lookup repeat
        // each time this component re-renders.
        builder.AddComponentParameter(1, "Value", GetSuggestions());
        builder.AddComponentParameter(2, "Name", "SuggestionVariables");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(suggestionBuilder =>
        {
            suggestionBuilder.OpenComponent<CascadingValue<DynamicVariableTypes>>(4);
            suggestionBuilder.AddComponentParameter(5, "Value", DynamicVariableTypes.Html);
            suggestionBuilder.AddComponentParameter(6, "Name", "DynamicVariableType");
            suggestionBuilder.AddComponentParameter(7, "ChildContent", (RenderFragment)(inputBuilder =>
            {
                inputBuilder.OpenComponent<PelvevanDynamicVariableInput>(8);
                inputBuilder.AddComponentParameter(9, "CssClass", "w-100 h-100");
                // Edits reach the outside in two separate callbacks. ValueChanged below stores the
                // new text in Card.HtmlContent, and OnValueChange forwards a parameterless
                // notification to OnValueChanged.
                inputBuilder.AddComponentParameter(10, "OnValueChange", EventCallback.Factory.Create(this, () => OnValueChanged.InvokeAsync()));
                inputBuilder.AddComponentParameter(11, "Value", Card.HtmlContent);
                inputBuilder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Card.HtmlContent = value));
                inputBuilder.CloseComponent();
            }));
            suggestionBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
