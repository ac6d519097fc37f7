/*
 * Renders a search-result link and, when the link is marked bold, registers a per-instance Guid
 * with the shared editor app state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.Navigation;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

public partial class MatchResultLink : PelvevanSolutionComponentBase
{
    [Parameter] public string Href { get; set; }

    [Parameter] public string Text { get; set; }

    [Parameter] public bool IsBold { get; set; }
    [Inject] private IEditorAppState editorAppState { get; set; } = null;

    private Guid ComponentId;

    protected override void OnInitialized()
    {
        ComponentId = Guid.NewGuid();
    }

    /// <summary>
    /// OnInitialized runs before the first OnParametersSet, so ComponentId is already assigned
    /// here. The call repeats on every parameter update while IsBold is true, and nothing in this
    /// class removes the id.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (IsBold)
        {
            editorAppState.AddSearchResult(ComponentId);
        }
    }
}
