/*
 * Code-behind for a search-result component over a list of Append items. ShouldRenderComponent
 * asks the injected search service whether the list matches the cascaded search term and view
 * model, and reports a match to the parent through ComponentHasLink. GenerateLink builds an editor
 * route from the solution's configuration ID and the given URL segments.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

public partial class AppendSearchResult : PelvevanSolutionComponentBase
{

    [Parameter]
    public List<Append> Appends { get; set; }

    [Parameter]
    public string? SearchTitleText { get; set; }

    [Inject]
    private IUISearchService uiSearchService { get; set; } = null!;

    [Parameter]
    public string[]? UrlSegments { get; set; }


    [Parameter]
    public Action<bool>? ComponentHasLink { get; set; }

    [Parameter]
    public int Depth { get; set; }


    [CascadingParameter(Name = "SearchTerm")]
    public string? SearchTerm { get; set; }

    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel SearchViewModel { get; set; } = null!;

    /// <summary>
    /// Returns false without calling the service when Appends is null. ComponentHasLink is expected
    /// to be set whenever a match is possible, as it is invoked without a null check.
    /// </summary>
    private bool ShouldRenderComponent()
    {
        if (Appends is not null)
        {
            bool hasMatch = uiSearchService.CheckModel<List<Append>>(Appends, SearchViewModel, SearchTerm, true);
            if (hasMatch)
            {
                ComponentHasLink!.Invoke(hasMatch);
            }
            return hasMatch;
        }

        return false;
    }

    /// <summary>
    /// UrlSegments must not be null, since the loop enumerates it directly. Example: an ID that
    /// prints as 7 and segments ["Domains", "Appends"] give "/Editor/7/Domains/Appends".
    /// </summary>
    private string GenerateLink()
    {
        string link = "";

        link += "/Editor/" + Solution.Configuration.ID.ToString();

        foreach (var segment in UrlSegments)
        {
            link += "/" + segment;
        }

        return link;
    }

    [Parameter] public bool IsVisible { get; set; } = true;
}
