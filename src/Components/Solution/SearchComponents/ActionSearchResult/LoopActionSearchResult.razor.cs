/*
 * Shows a loop action as a search hit when the injected search service finds the current term in
 * it, and draws nothing otherwise. The match check also tells the parent, through
 * ComponentHasLink, that a link exists. The output is a bold link to the graph editor page for
 * this action. After the link comes a search group holding one generic result component, which
 * receives the loop action with the same segments and Depth.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Pelvevan.Blazor.Components;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;
using Pelvevan.Configuration;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Services;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Navigations;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;

public class LoopActionSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public LoopAction LoopAction { get; set; }
    [Parameter] public string[] UrlSegments { get; set; }
    [Parameter] public string SearchTitleText { get; set; }
    [Parameter] public Action<bool> ComponentHasLink { get; set; }
    [CascadingParameter(Name = "SearchTerm")] public string SearchTerm { get; set; }
    [CascadingParameter(Name = "SearchViewModel")] public SearchViewModel SearchViewModel { get; set; }
    [Parameter] public bool IsVisible { get; set; }
    [Parameter] public int Depth { get; set; }

    /// <summary>
    /// Marked null! because the framework injects it before the first render; ShouldRenderComponent
    /// uses it on every render that has a non-empty term.
    /// </summary>
    [Inject] private IUISearchService uiSearchService { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // This runs on every render, so the parent is notified again each time this component
        // re-renders with a match.
        if (!ShouldRenderComponent()) { return; }

        // Sequence numbers are fixed literals in source order, which Blazor's diffing relies on;
        // keep them constant and increasing when markup is added.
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

        builder.OpenComponent<GenericL1SearchResultComponent>(9);
        builder.AddComponentParameter(10, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(11, "BaseEditModel", LoopAction);
        builder.AddComponentParameter(12, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(13, "Depth", Depth);
        // Depth is passed down unchanged, not incremented, so the child sits at the same depth
        // value as this hit.
        builder.AddComponentParameter(14, "IsAction", true);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        // A null loop action renders nothing and never reaches the search service or the callback.
        if (LoopAction != null)
        {
            bool hasLink = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(LoopAction, SearchViewModel, SearchTerm, true);
            if (hasLink) { ComponentHasLink(hasLink); }
            return hasLink;
        }
        return false;
    }

    private string GenerateLink()
    {
        string url = "";
        url = $"{url}/grapheditor/{Solution.Configuration.ID.ToString()}";
        // UrlSegments must not be null, because a foreach over a null array throws
        // NullReferenceException. For example, ["a"] with an ID printing as 9 yields
        // /grapheditor/9/a.
        foreach (var urlSegment in UrlSegments)
        {
            url = $"{url}/{urlSegment}";
        }
        return url;
    }
}
