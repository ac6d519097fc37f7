using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.Lookup;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

/// <summary>
/// The matching settings of a lookup in the search results: its own attributes and its domain
/// (table, key and display columns). Matches are reported through ComponentHasLink.
/// </summary>
public partial class LookupPropertiesSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public LookUpEditModel LookUpEditModel { get; set; }

    [Parameter] public Action<bool> ComponentHasLink { get; set; }

    [Parameter] public int Depth { get; set; }

    [Parameter] public bool IsVisible { get; set; } = true;

    [Parameter] public string SearchTitleText { get; set; }

    [Parameter] public string[] UrlSegments { get; set; }

    private void Report(bool found)
    {
        if (found) ComponentHasLink?.Invoke(true);
    }
}
