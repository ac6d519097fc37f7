/*
 * Writes a name row and a description row for each non-null variable meta through the shared
 * search helper, each shown only when it matches the search term. The titles come from
 * SearchTitleText, and every row links to one address built from UrlSegments alone.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult
{
    /// <summary>The variables of an action (required, returned ...) whose name or description matches.</summary>
    public class ActionVariableMetaSearchResult : PelvevanSolutionComponentBase
    {
        [Parameter] public List<ActionVariableMeta> ActionVariableMetas { get; set; }

        [Parameter] public Action<bool> ComponentHasLink { get; set; }

        [Parameter] public int Depth { get; set; }

        [Parameter] public bool IsAction { get; set; }

        [Parameter] public string SearchTitleText { get; set; }

        [Parameter] public string[] UrlSegments { get; set; }

        [CascadingParameter(Name = "SearchTerm")] public string SearchTerm { get; set; }

        [CascadingParameter(Name = "SearchViewModel")] public SearchViewModel SearchViewModel { get; set; }

        [Inject] private IUISearchService uiSearchService { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (ActionVariableMetas == null) return;
            // No action is passed, so the address depends only on UrlSegments. Without segments it
            // ends in "/grapheditor/{id}/" with an empty action id.
            var href = SearchResultText.ActionLink(Solution, null, UrlSegments);
            foreach (var meta in ActionVariableMetas.Where(x => x != null))
            {
                // Each meta gets its own region, so the helper's fixed sequence numbers don't
                // clash between metas.
                builder.OpenRegion(0);
                // For example, a SearchTitleText of "Required" gives the titles "Required:" and
                // "Required description:". ComponentHasLink may be called once for each meta that
                // matched.
                SearchResultText.Render(builder, uiSearchService, SearchViewModel, SearchTerm, ComponentHasLink, href, Depth,
                    (SearchTitleText + ":", meta.Name), (SearchTitleText + " description:", meta.Description));
                builder.CloseRegion();
            }
        }
    }
}
