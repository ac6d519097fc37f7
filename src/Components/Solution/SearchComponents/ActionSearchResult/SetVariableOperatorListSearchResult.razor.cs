/*
 * Renders the operators of a set-text-variable action as search results. Each non-null operator
 * hands its Operator and its Value to SearchResultText.Render as two (title, text) pairs. Both
 * pairs use SearchTitleText as their title, and all rows share one link built from the solution
 * and UrlSegments.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult
{
    /// <summary>The operators of a text variable whose operator or value matches the search term.</summary>
    public class SetVariableOperatorListSearchResult : PelvevanSolutionComponentBase
    {
        [Parameter] public List<SetTextVariableOperator> SetTextVariableOperators { get; set; }

        [Parameter] public Action<bool> ComponentHasLink { get; set; }

        [Parameter] public string SearchTitleText { get; set; }

        [Parameter] public bool IsVisible { get; set; } = true;

        [Parameter] public string[] UrlSegments { get; set; }

        [Parameter] public int Depth { get; set; }

        [CascadingParameter(Name = "SearchTerm")] public string SearchTerm { get; set; }

        [CascadingParameter(Name = "SearchViewModel")] public SearchViewModel SearchViewModel { get; set; }

        [Inject] private IUISearchService uiSearchService { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A null list or a hidden component renders nothing; an empty list also renders
            // nothing, because the loop never runs.
            if (!IsVisible || SetTextVariableOperators == null) return;
            // The link depends only on Solution and UrlSegments, so it is built once and shared by
            // every row.
            var href = SearchResultText.ActionLink(Solution, null, UrlSegments);
            // Null entries are skipped, so item.Operator and item.Value are never read on a null.
            foreach (var item in SetTextVariableOperators.Where(x => x != null))
            {
                // Each iteration gets its own region, so the fixed sequence numbers Render uses do
                // not collide between operators.
                builder.OpenRegion(0);
                SearchResultText.Render(builder, uiSearchService, SearchViewModel, SearchTerm, ComponentHasLink, href, Depth,
                    (SearchTitleText, item.Operator), (SearchTitleText, item.Value));
                builder.CloseRegion();
            }
        }
    }
}
