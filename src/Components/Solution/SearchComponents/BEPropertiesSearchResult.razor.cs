using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

/// <summary>
/// The matching properties of a base entity in the search results: each property, its label and
/// its input, linked to the property's page. A match is reported to the parent through
/// ComponentHasLink, which shows its expand toggle.
/// </summary>
public partial class BEPropertiesSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public BaseEntityEditModel BaseEntityEditModel { get; set; }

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
