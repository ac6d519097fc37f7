/*
 * Code-behind for a search result that points at a lookup. It holds the lookup edit model and
 * receives the search term and search view model through named cascading parameters. It builds the
 * editor address of a lookup from the lookup's name and the solution's configuration ID.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

public partial class LookupSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public LookUpEditModel LookUpEditModel { get; set; }


    [CascadingParameter(Name = "SearchTerm")]
    public string SearchTerm { get; set; }

    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel SearchViewModel { get; set; }

    [Inject] private IUISearchService uiSearchService { get; set; } = null;
    [Inject] private ISearchEditService searchService { get; set; } = null;
    private bool isVisible = true;
    private bool showToggle = false;
    private int depth;

    private string GetLookupLink(string name, string propertyName = "", string accordionName = "")
    {
        // A null or empty name yields an empty string rather than a partial path. For example,
        // with configuration ID 7 and name Colors, the result is /Editor/7/Lookups/Colors.
        var link = "";

        if (!string.IsNullOrEmpty(name)) link += $"/Editor/{Solution.Configuration.ID}/Lookups/" + name;

        return link;
    }
}
