/*
 * Renders one search result row for an action's button style through SearchResultText.Render. It
 * passes the cascaded search term and view model, the injected search service, the parent's
 * ComponentHasLink callback, and a link that SearchResultText.ActionLink builds from the solution
 * and UrlSegments.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult
{
    /// <summary>A button style of an action that matches the search term.</summary>
    public class ButtonStyleSearchResultComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public string ButtonStyle { get; set; }

        [Parameter] public Action<bool> ComponentHasLink { get; set; }

        [Parameter] public int Depth { get; set; }

        [Parameter] public bool IsVisible { get; set; } = true;

        [Parameter] public bool IsAction { get; set; }

        [Parameter] public string SearchTitleText { get; set; }

        [Parameter] public string[] UrlSegments { get; set; }

        [CascadingParameter(Name = "SearchTerm")] public string SearchTerm { get; set; }

        [CascadingParameter(Name = "SearchViewModel")] public SearchViewModel SearchViewModel { get; set; }

        [Inject] private IUISearchService uiSearchService { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before Render means a hidden component, or one with an empty style, adds
            // nothing to the tree.
            if (!IsVisible || string.IsNullOrEmpty(ButtonStyle)) return;
            // A null SearchTitleText falls back to "Button style:". For example, a null title and
            // style "primary" give the pair ("Button style:", "primary").
            SearchResultText.Render(builder, uiSearchService, SearchViewModel, SearchTerm, ComponentHasLink,
                SearchResultText.ActionLink(Solution, null, UrlSegments), Depth, (SearchTitleText ?? "Button style:", ButtonStyle));
        }
    }
}
