/*
 * Renders a titled, indented group of search results for a parameter collection, passing each
 * entry to GenericL1SearchResultComponent. Unlike the other search-result components here, it runs
 * no match check of its own. It always emits its markup and relies on HasParameter to hide the
 * whole block with the d-none class. Depth sets both the title's padding and the group's margin,
 * and is passed down unchanged so the children indent at the same level.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Configuration;
namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

public class PelvevanParametersSearchResult : PelvevanSolutionComponentBase
{
    [CascadingParameter(Name = "SearchTerm")]
    public string SearchTerm { get; set; }

    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel SearchViewModel { get; set; }

    [Parameter] public string[] UrlSegments { get; set; }

    [Parameter] public Pelvevan.Models.PelvevanModels.PelvevanParameters Parameters { get; set; }

    [Parameter] public int Depth { get; set; }

    [Parameter] public Action<bool> ComponentHasLink { get; set; }

    [Parameter] public string SearchTitleText { get; set; }

    [Parameter] public bool HasParameter { get; set; }

    [Parameter] public bool IsAction { get; set; }

    [Inject] private IUISearchService uiSearchService { get; set; } = null;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Fifteen pixels per nesting level, so Depth 2 gives 30px of padding on the title and a
        // 30px margin on the group.
        var indent = Depth * 15;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", HasParameter ? "" : "d-none");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "style", $"padding-left:{indent}px;margin-top:.5rem;");
        builder.AddContent(4, SearchTitleText);
        builder.CloseElement();

        builder.AddMarkupContent(5, "\n        ");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "search-group");
        builder.AddAttribute(8, "style", $"margin-left:{indent}px;");
        foreach (var parameter in Parameters.Parameters)
        {
            builder.OpenComponent<GenericL1SearchResultComponent>(9);
            // The wrapper reads ComponentHasLink only when a child calls it, so children report
            // matches to whichever callback this component holds at that moment.
            builder.AddComponentParameter(10, "ComponentHasLink", new Action<bool>(hasLink => ComponentHasLink(hasLink)));
            builder.AddComponentParameter(11, "IsAction", IsAction);
            builder.AddComponentParameter(12, "BaseEditModel", parameter);
            builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
            builder.AddComponentParameter(14, "Depth", Depth);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.CloseElement();
    }
}
