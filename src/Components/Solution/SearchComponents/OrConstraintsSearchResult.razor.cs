using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.CopyAction;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

/// <summary>
/// The matching conditions of an action's or parser's "or" constraint groups in the search
/// results, each condition linked like its owner (BaseEditModel). Matches are reported through
/// ComponentHasLink.
/// </summary>
public partial class OrConstraintsSearchResult : PelvevanSolutionComponentBase
{
    /// <summary>The action or model that holds the constraints.</summary>
    [Parameter] public object BaseEditModel { get; set; }

    [Parameter] public List<ConstraintsEditModel> OrConstraints { get; set; }

    [Parameter] public Action<bool> ComponentHasLink { get; set; }

    [Parameter] public int Depth { get; set; }

    [Parameter] public bool IsAction { get; set; }

    [Parameter] public string[] UrlSegments { get; set; }

    [Parameter] public string Title { get; set; }

    private void Report(bool found)
    {
        if (found) ComponentHasLink?.Invoke(true);
    }
}
