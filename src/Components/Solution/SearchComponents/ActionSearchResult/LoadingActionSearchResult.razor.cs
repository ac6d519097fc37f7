/*
 * Renders a loading action as one search hit, but only when the current search term matches it.
 * ShouldRenderComponent asks the injected search service whether the action matches. On a match it
 * reports true to the parent through ComponentHasLink before any markup is built. The hit is a
 * bold link, built by GenerateLink from the solution's configuration ID and UrlSegments. Below the
 * link is a group in which a generic result component and a parameter result component receive the
 * same action, segments and Depth.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;

public class LoadingActionSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public LoadingAction LoadingAction { get; set; }
    [Parameter] public string[] UrlSegments { get; set; }
    [Parameter] public string SearchTitleText { get; set; }
    [Parameter] public Action<bool> ComponentHasLink { get; set; }
    /// <summary>
    /// SearchTerm and SearchViewModel come by name from an ancestor's cascading values, so these
    /// names must match the ones that ancestor supplies.
    /// </summary>
    [CascadingParameter(Name = "SearchTerm")] public string SearchTerm { get; set; }
    [CascadingParameter(Name = "SearchViewModel")] public SearchViewModel SearchViewModel { get; set; }
    [Parameter] public bool IsVisible { get; set; }
    [Parameter] public int Depth { get; set; }

    [Inject] private IUISearchService uiSearchService { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Returning before any builder call leaves the component with no markup at all, so a
        // non-matching action takes no space in the result list.
        if (!ShouldRenderComponent()) { return; }

        builder.OpenElement(0, "div");
        // Visibility only swaps the d-flex and d-none classes, so a hidden match is still built
        // and still reports its link to the parent.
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
        // The lambda reads ComponentHasLink when it runs, not when it is created, so a child
        // always reaches whichever callback is currently set on this component.
        builder.AddComponentParameter(10, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(11, "BaseEditModel", LoadingAction);
        builder.AddComponentParameter(12, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(13, "Depth", Depth);
        builder.AddComponentParameter(14, "IsAction", true);
        builder.CloseComponent();

        builder.OpenComponent<PelvevanParameterSearchResult>(15);
        builder.AddComponentParameter(16, "BaseEditModel", LoadingAction);
        builder.AddComponentParameter(17, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(18, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(19, "IsAction", true);
        builder.AddComponentParameter(20, "Depth", Depth);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        if (LoadingAction != null)
        {
            // The && stops before the service is called when SearchTerm is null or empty, so an
            // empty search never counts as a match.
            bool hasLink = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(LoadingAction, SearchViewModel, SearchTerm, true);
            // Only a match is reported and false is never sent; the callback is invoked directly,
            // so it must be set whenever a match can occur.
            if (hasLink) { ComponentHasLink(hasLink); }
            return hasLink;
        }
        return false;
    }

    private string GenerateLink()
    {
        // If the configuration ID prints as 5 and UrlSegments is ["flow", "step"], the result is
        // /grapheditor/5/flow/step. An empty array gives /grapheditor/5, and each segment is
        // appended as given.
        string url = "";
        url = $"{url}/grapheditor/{Solution.Configuration.ID.ToString()}";
        foreach (var urlSegment in UrlSegments)
        {
            url = $"{url}/{urlSegment}";
        }
        return url;
    }
}
