/*
 * Decides whether a navigation URL matches the current search and builds the editor link for it.
 * The search term and view model arrive as named cascading parameters. Each match check goes
 * through the injected UI search service's CheckModel, applied either to the whole URL, to one of
 * its parameter collections or to its controller parameter. A successful whole-URL match is
 * reported upward through the ComponentHasLink callback.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.Navigation;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

public partial class NavigationSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public string SearchTitleText { get; set; }

    [Parameter] public string[] UrlSegments { get; set; }

    [Parameter] public NewNavigationUrl NavigationUrl { get; set; }

    [Parameter] public Action<bool> ComponentHasLink { get; set; }

    [CascadingParameter(Name = "SearchTerm")]
    public string SearchTerm { get; set; }

    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel SearchViewModel { get; set; }

    [Parameter] public bool IsAction { get; set; } = false;

    [Parameter] public bool IsVisible { get; set; }


    [Parameter] public int Depth { get; set; }

    [Inject] private IUISearchService uiSearchService { get; set; } = null;
    [Inject] private ISearchEditService searchService { get; set; } = null;

    /// <summary>
    /// Appends each segment after /Editor/{configuration ID}. With ID 3 and segments Navigation and
    /// Home, the link is /Editor/3/Navigation/Home, and an empty array gives /Editor/3. UrlSegments
    /// must not be null, because the foreach would throw.
    /// </summary>
    private string GenerateLink()
    {
        var link = "";
        link += $"/Editor/{Solution.Configuration.ID}";
        foreach (var urlSegment in UrlSegments) link += $"/{urlSegment}";
        return link;
    }

    /// <summary>
    /// A null or empty search term short-circuits before CheckModel is called. Only a match invokes
    /// ComponentHasLink, always with true, so the callback must be supplied whenever a match is
    /// possible.
    /// </summary>
    private bool ShouldRenderComponent()
    {
        if (NavigationUrl != null)
        {
            var result =
                !string.IsNullOrEmpty(SearchTerm)
                && uiSearchService.CheckModel(NavigationUrl, SearchViewModel, SearchTerm);

            if (result) ComponentHasLink(result);

            return result;
        }
        return false;
    }

    /// <summary>
    /// Returns on the first matching parameter. Unlike ShouldRenderComponent, it passes the search
    /// term to CheckModel even when the term is empty. The two methods below follow the same
    /// pattern on other collections.
    /// </summary>
    private bool NavigationHasParameterList()
    {
        if (NavigationUrl != null)
            foreach (var property in NavigationUrl.Parameters.Parameters)
                if (uiSearchService.CheckModel(property, SearchViewModel, SearchTerm)) return true;

        return false;
    }

    private bool NavigationHasBusinessEntityParametersList()
    {
        if (NavigationUrl != null)
            foreach (var property in NavigationUrl.BusinessEntityParameters.Parameters)
                if (uiSearchService.CheckModel(property, SearchViewModel, SearchTerm)) return true;

        return false;
    }

    private bool NavigationHasPathParametersList()
    {
        if (NavigationUrl != null)
            foreach (var property in NavigationUrl.PathParameters.Parameters)
                if (uiSearchService.CheckModel(property, SearchViewModel, SearchTerm)) return true;

        return false;
    }

    private bool NavigationControllerParameter()
    {
        if (NavigationUrl != null) return uiSearchService.CheckModel(NavigationUrl.ControllerParameter, SearchViewModel, SearchTerm);

        return false;
    }
}
