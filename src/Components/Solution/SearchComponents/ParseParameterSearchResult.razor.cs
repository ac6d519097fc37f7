/*
 * Decides whether a parser parameter matches the current search, using the search term and view
 * model cascaded by name and the injected UI search service.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

public partial class ParseParameterSearchResult : PelvevanSolutionComponentBase
{
    [CascadingParameter(Name = "SearchTerm")]
    public string SearchTerm { get; set; }

    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel SearchViewModel { get; set; }

    [Parameter] public string[] UrlSegments { get; set; }

    /// <summary>
    /// Passed on unchanged to the pelvevan parameter search child, while ParserParameter feeds the
    /// other children.
    /// </summary>
    [Parameter] public IBaseEditModel BaseEditModel { get; set; }

    [Parameter] public ParserParameter ParserParameter { get; set; }

    [Parameter] public string SearchTitleText { get; set; }
    [Parameter] public int Depth { get; set; }

    [Parameter] public Action<bool> ComponentHasLink { get; set; }

    [Parameter] public bool IsAction { get; set; } = false;

    [Inject] private IUISearchService uiSearchService { get; set; } = null;

    /// <summary>
    /// Returns true only when ParserParameter is non-null and CheckModel matches it. No check for
    /// an empty search term is made here, and unlike the navigation result this method does not
    /// call ComponentHasLink.
    /// </summary>
    private bool ShouldRenderComponent()
    {
        if (ParserParameter != null)
            if (uiSearchService.CheckModel(ParserParameter, SearchViewModel, SearchTerm))
                return true;
        return false;
    }
}
