/*
 * Holds the parameters, the cascaded search context and the link for one business controller's
 * search result.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel.Controller;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

/// <summary>
/// Search result of one business controller: a link to it and its matching attributes.
/// </summary>
public partial class BusinessControllerSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public BusinessControllerEditModel SBC { get; set; }

    [CascadingParameter(Name = "SearchTerm")]
    public string SearchTerm { get; set; }

    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel SearchViewModel { get; set; }

    [Inject] private IUISearchService uiSearchService { get; set; } = null!;

    private bool isVisible = true;
    private bool showToggle;

    private string[] Segments => new[] { "BusinessControllers", SBC.Name ?? "" };

    /// <summary>
    /// For example, ID 42 and controller "Orders" give "/Editor/42/BusinessControllers/Orders". A
    /// null name becomes an empty last segment.
    /// </summary>
    private string Link => $"/Editor/{Solution?.Configuration?.ID}/" + string.Join("/", Segments);
}
