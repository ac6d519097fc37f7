/*
 * Draws a method caller action as a search hit only when the current search term matches it, as
 * decided by the injected search service. A match is reported to the parent through
 * ComponentHasLink during the render check itself. The output is a bold title link to the graph
 * editor page for the action. A search group follows it with a single generic result component,
 * which receives the action with IsAction set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;

public class MethodCallerActionSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public MethodCallerAction MethodCallerAction { get; set; }
    [Parameter] public string[] UrlSegments { get; set; }
    [Parameter] public string SearchTitleText { get; set; }
    /// <summary>
    /// The parent learns through this callback that this subtree produced a link; it is passed on
    /// to the child wrapped in a lambda.
    /// </summary>
    [Parameter] public Action<bool> ComponentHasLink { get; set; }
    [CascadingParameter(Name = "SearchTerm")] public string SearchTerm { get; set; }
    [CascadingParameter(Name = "SearchViewModel")] public SearchViewModel SearchViewModel { get; set; }
    [Parameter] public bool IsVisible { get; set; }
    [Parameter] public int Depth { get; set; }

    [Inject] private IUISearchService uiSearchService { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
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

        builder.OpenComponent<GenericL1SearchResultComponent>(9);
        // Wrapping the property in a new delegate on each render means the child calls whatever
        // ComponentHasLink holds at invocation time.
        builder.AddComponentParameter(10, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(11, "BaseEditModel", MethodCallerAction);
        builder.AddComponentParameter(12, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(13, "Depth", Depth);
        builder.AddComponentParameter(14, "IsAction", true);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        if (MethodCallerAction != null)
        {
            // Nothing is shown and no callback fires when the action is null, the term is empty,
            // or the service finds no match.
            bool hasLink = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(MethodCallerAction, SearchViewModel, SearchTerm, true);
            if (hasLink) { ComponentHasLink(hasLink); }
            return hasLink;
        }
        return false;
    }

    private string GenerateLink()
    {
        // The ID comes from the Solution provided by the base class. Segments ["x", "y"] after an
        // ID printing as 2 give /grapheditor/2/x/y.
        string url = "";
        url = $"{url}/grapheditor/{Solution.Configuration.ID.ToString()}";
        foreach (var urlSegment in UrlSegments)
        {
            url = $"{url}/{urlSegment}";
        }
        return url;
    }
}
