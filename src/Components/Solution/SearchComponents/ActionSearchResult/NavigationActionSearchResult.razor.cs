/*
 * Presents a navigation action as a search hit when the injected search service matches it against
 * the current term, and emits no markup otherwise. The render check also reports the match upward
 * through ComponentHasLink. A bold link built from the solution's configuration ID and UrlSegments
 * heads the hit. A search group follows with a generic result for the action and a navigation
 * result for its Navigation value. Only the navigation result also receives IsVisible, so it is
 * handed the same shown or hidden state as this hit.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Configuration;
using Microsoft.Extensions.Options;
using Pelvevan.Services;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;

public class NavigationActionSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public NavigationAction NavigationAction { get; set; }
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
        // Checking first means the callback fires and the link is built only for a non-null action
        // that matches.
        if (!ShouldRenderComponent()) { return; }

        builder.OpenElement(0, "div");
        // A hidden hit keeps its markup and only gets the d-none class, so its children are still
        // built.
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

        builder.OpenComponent<GenericL1SearchResultComponent>(9);
        builder.AddComponentParameter(10, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(11, "BaseEditModel", NavigationAction);
        builder.AddComponentParameter(12, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(13, "Depth", Depth);
        builder.AddComponentParameter(14, "IsAction", true);
        builder.CloseComponent();

        // NavigationAction is known to be non-null here, so reading Navigation for the child
        // cannot hit a null action.
        builder.OpenComponent<NavigationSearchResult>(15);
        builder.AddComponentParameter(16, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(17, "Depth", Depth);
        builder.AddComponentParameter(18, "IsAction", true);
        builder.AddComponentParameter(19, "IsVisible", IsVisible);
        builder.AddComponentParameter(20, "NavigationUrl", NavigationAction.Navigation);
        builder.AddComponentParameter(21, "UrlSegments", UrlSegments);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        if (NavigationAction != null)
        {
            // An empty or null term short-circuits before the service is called, so CheckModel
            // only ever sees a non-empty term.
            bool hasLink = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(NavigationAction, SearchViewModel, SearchTerm, true);
            if (hasLink) { ComponentHasLink(hasLink); }
            return hasLink;
        }
        return false;
    }

    private string GenerateLink()
    {
        // An ID printing as 4 and segments ["nav"] give /grapheditor/4/nav; an empty segment array
        // leaves just /grapheditor/4.
        string url = "";
        url = $"{url}/grapheditor/{Solution.Configuration.ID.ToString()}";
        foreach (var urlSegment in UrlSegments)
        {
            url = $"{url}/{urlSegment}";
        }
        return url;
    }
}
