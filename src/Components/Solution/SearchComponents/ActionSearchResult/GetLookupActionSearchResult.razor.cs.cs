/*
 * Renders a search hit for a GetLookupAction when the action is set and matches the cascaded
 * search term, after first reporting the match through ComponentHasLink. The output is a bold link
 * into the graph editor, plus a group holding a generic result for the action's fields and a
 * where-constraints result built from the action's Constraints property.
 */
namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.CopyAction;
using Services;

public class GetLookupActionSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public GetLookupAction GetLookupAction { get; set; }
    [Parameter] public string[] UrlSegments { get; set; }
    [Parameter] public string SearchTitleText { get; set; }
    [Parameter] public Action<bool> ComponentHasLink { get; set; }
    [CascadingParameter(Name = nameof(SearchTerm))] public string SearchTerm { get; set; }
    [CascadingParameter(Name = nameof(SearchViewModel))] public SearchViewModel SearchViewModel { get; set; }
    [Parameter] public bool IsVisible { get; set; }
    [Parameter] public int Depth { get; set; }
    /// <summary>
    /// Injected by the framework; used only by ShouldRenderComponent to test the action against the
    /// term.
    /// </summary>
    [Inject] private IUISearchService uiSearchService { get; set; } = null;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Without a match no frames are added, and the component's output is empty.
        if (!ShouldRenderComponent())
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "search-property " + (IsVisible ? "d-flex" : "d-none"));

        builder.OpenElement(2, "div");
        builder.OpenComponent<MatchResultLink>(3);
        builder.AddComponentParameter(4, "IsBold", true);
        builder.AddComponentParameter(5, "Href", GenerateLink());
        builder.AddComponentParameter(6, "Text", SearchTitleText);
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(7, "\n        ");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "search-group");

        // The action's own fields go through GenericL1SearchResultComponent with IsAction set, not
        // through ActionBaseModelSerachResult.
        builder.OpenComponent<GenericL1SearchResultComponent>(10);
        builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(12, "BaseEditModel", GetLookupAction);
        builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(14, "IsAction", true);
        builder.AddComponentParameter(15, "Depth", Depth);
        builder.CloseComponent();

        // Whitespace text at sequence 16. Sequence numbers must stay fixed literals so Blazor's
        // diff can match frames across renders.
        builder.AddMarkupContent(16, "\n\n            ");

        builder.OpenComponent<WhereConstraintsSearchResult>(17);
        builder.AddComponentParameter(18, "BaseEditModel", GetLookupAction);
        // Uses Constraints rather than WhereConstraints. The cast throws InvalidCastException for
        // any other type and lets null through.
        builder.AddComponentParameter(19, "Constraints", (ConstraintsEditModel)GetLookupAction.Constraints);
        builder.AddComponentParameter(20, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(21, "Depth", Depth);
        builder.AddComponentParameter(22, "IsAction", true);
        builder.AddComponentParameter(23, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(24, "Title", "Where Constraints:");
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        if (GetLookupAction == null)
            return false;
        
        // The && order means a null or empty term never reaches CheckModel.
        var result = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(GetLookupAction, SearchViewModel, SearchTerm, true);
        if (result)
        {
            // A side effect of rendering: it repeats on every matching render and throws if
            // ComponentHasLink is unset.
            ComponentHasLink(result);
        }

        return result;
    }

    private string GenerateLink()
    {
        // For ID 5 and segments ["x"], the result is "/grapheditor/5/x".
        var result = "";
        result += "/grapheditor/" + Solution.Configuration.ID;
        foreach (var urlSegment in UrlSegments)
        {
            result += $"/{urlSegment}";
        }

        return result;
    }
}
