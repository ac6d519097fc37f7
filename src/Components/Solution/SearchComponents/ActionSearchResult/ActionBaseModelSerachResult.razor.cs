/*
 * Renders an action's name, kind and description through a shared helper. The helper writes one
 * row for each text that matches the search term: a title span followed by a MatchResultLink,
 * indented by Depth rem. When at least one row was written, it reports to the parent through a
 * callback. The helper also builds the link address used by the variable results.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult
{
    /// <summary>
    /// The matching general texts of an action (name, kind, description) in the search results,
    /// each linked to the action in the graph editor. A match is reported through ComponentHasLink.
    /// </summary>
    public class ActionBaseModelSerachResult : PelvevanSolutionComponentBase
    {
        [Parameter] public IAction Action { get; set; }

        [Parameter] public Action<bool> ComponentHasLink { get; set; }

        [Parameter] public string[] UrlSegments { get; set; }

        [Parameter] public int Depth { get; set; }

        [CascadingParameter(Name = "SearchTerm")] public string SearchTerm { get; set; }

        [CascadingParameter(Name = "SearchViewModel")] public SearchViewModel SearchViewModel { get; set; }

        [Inject] private IUISearchService uiSearchService { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Without an action nothing is rendered and the parent is never told of a match.
            if (Action == null) return;
            SearchResultText.Render(builder, uiSearchService, SearchViewModel, SearchTerm, ComponentHasLink,
                SearchResultText.ActionLink(Solution, Action, UrlSegments), Depth,
                ("Name:", Action.Name), ("Kind:", Action.DisplayName), ("Description:", Action.Description));
        }
    }

    /// <summary>
    /// Renders the texts that match the search term as links (shared by the small action search
    /// results).
    /// </summary>
    internal static class SearchResultText
    {
        public static string ActionLink(Pelvevan.Application.PelvevanSolution solution, IAction action, string[] segments)
        {
            // When segments are given, they are joined under the editor path. For example, ID "S1"
            // with segments ["M", "A"] gives "/Editor/S1/M/A". Otherwise the link is
            // "/grapheditor/S1/{ActionId}".
            if (segments != null && segments.Length > 0)
            {
                return $"/Editor/{solution?.Configuration?.ID}/" + string.Join("/", segments);
            }
            return $"/grapheditor/{solution?.Configuration?.ID}/{action?.ActionId}";
        }

        public static void Render(RenderTreeBuilder builder, IUISearchService search, SearchViewModel model, string term,
            Action<bool> hasLink, string href, int depth, params (string Title, string Value)[] texts)
        {
            var found = false;
            foreach (var (title, value) in texts)
            {
                // Texts that don't match are skipped entirely, so an action with no matching text
                // renders nothing.
                if (!search.DoesValueExist(value, model, term)) continue;
                found = true;
                // The sequence numbers are fixed per source position and repeat for every row, as
                // Blazor expects for content written in a loop.
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "search-property d-flex");
                builder.AddAttribute(2, "style", $"padding-left:{depth}rem");
                builder.OpenElement(3, "span");
                builder.AddAttribute(4, "class", "me-1");
                builder.AddContent(5, title);
                builder.CloseElement();
                builder.OpenComponent<MatchResultLink>(6);
                builder.AddComponentParameter(7, "Href", href);
                builder.AddComponentParameter(8, "Text", value);
                // Whether a value shows in bold is decided by the search service for the same term
                // and view model.
                builder.AddComponentParameter(9, "IsBold", search.IsBold(value, model, term));
                builder.CloseComponent();
                builder.CloseElement();
            }
            // The callback runs at most once per call and only with true, after at least one row
            // was written. It is never called with false.
            if (found) hasLink?.Invoke(true);
        }
    }
}
