/*
 * Builds the editor address of one business entity list result from the solution id, the list's
 * business entity and its name; the search term and search view model come cascaded from the
 * search page.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel.BusinessEnitytList;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

/// <summary>
/// Search result of one business entity list: a link to it (under its business entity) and its matching attributes.
/// </summary>
public partial class BusinessEntityListSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public BusinessEntityListEditModel BusinessEntityListEditModel { get; set; }

    [CascadingParameter(Name = "SearchTerm")]
    public string SearchTerm { get; set; }

    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel SearchViewModel { get; set; }

    [Inject] private IUISearchService uiSearchService { get; set; } = null!;

    private bool isVisible = true;
    private bool showToggle;

    /// <summary>
    /// Null names become empty segments, so there are always four parts: entity "Order" and list
    /// "Open" give BusinessEntities/Order/BusinessEntityList/Open.
    /// </summary>
    private string[] Segments => new[] { "BusinessEntities", BusinessEntityListEditModel.BusinessEntityName ?? "", "BusinessEntityList", BusinessEntityListEditModel.Name ?? "" };

    /// <summary>
    /// With solution id S this gives "/Editor/S/BusinessEntities/Order/BusinessEntityList/Open"; a
    /// missing solution or configuration leaves the id segment empty.
    /// </summary>
    private string Link => $"/Editor/{Solution?.Configuration?.ID}/" + string.Join("/", Segments);
}
