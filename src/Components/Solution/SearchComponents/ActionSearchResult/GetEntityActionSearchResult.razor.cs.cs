/*
 * Renders one search hit for a GetEntityAction, and renders nothing unless the action is set and
 * the search service matches it against the cascaded search term. On a match it first calls
 * ComponentHasLink with true. It then emits a bold link into the graph editor, followed by a group
 * of child results: the action's base fields, its target parameter when TargetIdentifier is set,
 * and its where constraints. Each child receives the same UrlSegments and Depth, plus a lambda
 * that forwards to ComponentHasLink.
 */
namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Models;
using Services;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.CopyAction;

public class GetEntityActionSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public GetEntityAction GetEntityAction { get; set; }
    [Parameter] public string[] UrlSegments { get; set; }
    [Parameter] public string SearchTitleText { get; set; }
    [Parameter] public Action<bool> ComponentHasLink { get; set; }
    [CascadingParameter(Name = nameof(SearchTerm))] public string SearchTerm { get; set; }
    [CascadingParameter(Name = nameof(SearchViewModel))] public SearchViewModel SearchViewModel { get; set; }
    [Parameter] public bool IsVisible { get; set; }
    [Parameter] public int Depth { get; set; }
    [Inject] private IUISearchService uiSearchService { get; set; } = null;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Returning before any frame is added gives empty output. The check reruns on every
        // render, so a new SearchTerm or SearchViewModel can make the hit appear or vanish.
        if (!ShouldRenderComponent())
            return;

        builder.OpenElement(0, "div");
        // IsVisible only swaps the CSS class: false gives "search-property d-none", so a hidden
        // hit still builds its children.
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

        builder.OpenComponent<ActionBaseModelSerachResult>(10);
        builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(12, "Action", GetEntityAction);
        builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(14, "Depth", Depth);
        builder.CloseComponent();

        // Sequence numbers are fixed literals that Blazor's diff relies on. This optional block
        // owns 15 to 20, so whether it renders does not shift the numbers of the constraints
        // component after it.
        if (GetEntityAction.TargetIdentifier != null)
        {
            builder.OpenComponent<PelvevanParameterSearchResult>(15);
            builder.AddComponentParameter(16, "BaseEditModel", GetEntityAction);
            builder.AddComponentParameter(17, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
            builder.AddComponentParameter(18, "UrlSegments", UrlSegments);
            builder.AddComponentParameter(19, "IsAction", true);
            builder.AddComponentParameter(20, "Depth", Depth);
            builder.CloseComponent();
        }

        builder.OpenComponent<WhereConstraintsSearchResult>(21);
        builder.AddComponentParameter(22, "BaseEditModel", GetEntityAction);
        // The cast throws InvalidCastException when WhereConstraints holds another type; null
        // passes through.
        builder.AddComponentParameter(23, "Constraints", (ConstraintsEditModel)GetEntityAction.WhereConstraints);
        builder.AddComponentParameter(24, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(25, "Depth", Depth);
        builder.AddComponentParameter(26, "IsAction", true);
        builder.AddComponentParameter(27, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(28, "Title", "Where Constraints:");
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        if (GetEntityAction == null)
            return false;
        
        // An empty or null SearchTerm short-circuits, so CheckModel is not called.
        var result = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(GetEntityAction, SearchViewModel, SearchTerm, true);
        if (result)
        {
            // This runs during rendering, on each render that matches. ComponentHasLink must be
            // set by then, or this call throws.
            ComponentHasLink(result);
        }

        return result;
    }

    /// <summary>
    /// Concatenates the path: an ID of 42 with segments ["actions", "3"] gives
    /// "/grapheditor/42/actions/3", and an empty array gives "/grapheditor/42". Segments go in
    /// verbatim, and a null UrlSegments throws in the foreach.
    /// </summary>
    private string GenerateLink()
    {
        var result = "";
        result += "/grapheditor/" + Solution.Configuration.ID;
        foreach (var urlSegment in UrlSegments)
        {
            result += $"/{urlSegment}";
        }

        return result;
    }
}
