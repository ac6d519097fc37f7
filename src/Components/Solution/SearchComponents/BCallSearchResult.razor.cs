/*
 * Holds the parameters, the cascaded search context and the link for one basement call's search
 * result.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel.BasementCalls;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

/// <summary>
/// Search result of one basement call: a link to it and its matching attributes (name, function).
/// </summary>
public partial class BCallSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public BasementCallEditModel BasementCallEditModel { get; set; }

    [CascadingParameter(Name = "SearchTerm")]
    public string SearchTerm { get; set; }

    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel SearchViewModel { get; set; }

    [Inject] private IUISearchService uiSearchService { get; set; } = null!;

    private bool isVisible = true;
    private bool showToggle;

    private string[] Segments => new[] { "BasementCalls", BasementCallEditModel.Name ?? "" };

    /// <summary>
    /// For example, ID 42 and name "GetUser" give "/Editor/42/BasementCalls/GetUser". A null name
    /// becomes an empty last segment.
    /// </summary>
    private string Link => $"/Editor/{Solution?.Configuration?.ID}/" + string.Join("/", Segments);
}
