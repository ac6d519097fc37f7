/*
 * Renders a method action as a search hit when the injected search service matches it against the
 * current term, and draws nothing when it does not match. On a match the parent is told through
 * ComponentHasLink, and a bold link to the action's graph editor page is built from the solution's
 * configuration ID and UrlSegments. Below the link, a search group holds three child results. One
 * covers the action's base model, and two list its required incoming and return variable metadata
 * under their own titles. Each child gets the same segments and Depth, plus a wrapper around the
 * link callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;

public class MethodActionSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public MethodAction MethodAction { get; set; }
    [Parameter] public string[] UrlSegments { get; set; }
    [Parameter] public string SearchTitleText { get; set; }
    [Parameter] public Action<bool> ComponentHasLink { get; set; }
    [CascadingParameter(Name = "SearchTerm")] public string SearchTerm { get; set; }
    [CascadingParameter(Name = "SearchViewModel")] public SearchViewModel SearchViewModel { get; set; }
    [Parameter] public bool IsVisible { get; set; }
    [Parameter] public int Depth { get; set; }

    [Inject] private IUISearchService uiSearchService { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Past this check MethodAction is known to be non-null, so reading its two variable lists
        // below cannot hit a null action.
        if (!ShouldRenderComponent()) { return; }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "search-property " + (IsVisible ? "d-flex" : "d-none"));

        builder.OpenElement(2, "div");
        builder.OpenComponent<MatchResultLink>(3);
        builder.AddComponentParameter(4, "IsBold", true);
        builder.AddComponentParameter(5, "Href", GenerateLink());
        builder.AddComponentParameter(6, "Text", SearchTitleText);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "search-group");

        builder.OpenComponent<ActionBaseModelSerachResult>(9);
        builder.AddComponentParameter(10, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        // This child takes the model under the parameter name Action, not BaseEditModel as the
        // generic result components in this folder do.
        builder.AddComponentParameter(11, "Action", MethodAction);
        builder.AddComponentParameter(12, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(13, "Depth", Depth);
        builder.CloseComponent();

        builder.OpenComponent<ActionVariableMetaSearchResult>(14);
        // Both variable lists use the same child type; sequence numbers 14 and 21 keep the two
        // instances apart in the render tree, and only the list and title differ.
        builder.AddComponentParameter(15, "ActionVariableMetas", MethodAction.RequiredIncomingVariablesMeta);
        builder.AddComponentParameter(16, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(17, "Depth", Depth);
        builder.AddComponentParameter(18, "IsAction", true);
        builder.AddComponentParameter(19, "SearchTitleText", "Required Variable");
        builder.AddComponentParameter(20, "UrlSegments", UrlSegments);
        builder.CloseComponent();

        builder.OpenComponent<ActionVariableMetaSearchResult>(21);
        builder.AddComponentParameter(22, "ActionVariableMetas", MethodAction.ReturnVariablesMeta);
        builder.AddComponentParameter(23, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(24, "Depth", Depth);
        builder.AddComponentParameter(25, "IsAction", true);
        builder.AddComponentParameter(26, "SearchTitleText", "Return Variable");
        builder.AddComponentParameter(27, "UrlSegments", UrlSegments);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        if (MethodAction != null)
        {
            // A null or empty SearchTerm yields false without CheckModel being called, so no
            // callback fires and nothing renders.
            bool hasLink = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(MethodAction, SearchViewModel, SearchTerm, true);
            if (hasLink) { ComponentHasLink(hasLink); }
            return hasLink;
        }
        return false;
    }

    private string GenerateLink()
    {
        // Starting from an empty string makes the link root-relative. For example, an ID printing
        // as 3 with segments ["m"] gives /grapheditor/3/m.
        string url = "";
        url = $"{url}/grapheditor/{Solution.Configuration.ID.ToString()}";
        foreach (var urlSegment in UrlSegments)
        {
            url = $"{url}/{urlSegment}";
        }
        return url;
    }
}
