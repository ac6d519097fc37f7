/*
 * Holds the inputs for a search result built from a list of dynamic action-variable metadata.
 * These are the list itself, the URL segments and title for its link, depth and visibility flags,
 * and a callback for reporting a link.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;
using System.Collections.Generic;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

public partial class PelvevanDynamicParameterMetaSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public List<ActionVariableDynamicMeta> DynamicMeta { get; set; }
    [Parameter] public string[] UrlSegments { get; set; }

    [Parameter] public string SearchTitleText { get; set; }

    [Parameter] public Action<bool> ComponentHasLink { get; set; }

    /// <summary>
    /// Binds only to a cascading value named SearchTerm. With no matching ancestor value, it stays
    /// null.
    /// </summary>
    [CascadingParameter(Name = "SearchTerm")]
    public string SearchTerm { get; set; }

    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel SearchViewModel { get; set; }

    [Parameter] public bool IsAction { get; set; } = false;

    [Parameter] public bool IsVisible { get; set; }

    [Parameter] public int Depth { get; set; }

    [Parameter] public bool HasParameter { get; set; }
}
