/*
 * Shows a search hit for a GetEntityListAction only when the action is set and the search service
 * matches it against the cascaded search term. A match calls ComponentHasLink with true, then
 * renders a bold link into the graph editor over a group with the action's base-model results and
 * its where-constraint results. Unlike the single-entity component, there is no target-parameter
 * child.
 */
namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Models;
using Services;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.CopyAction;

public class GetEntityListActionSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public GetEntityListAction GetEntityListAction { get; set; }
    [Parameter] public string[] UrlSegments { get; set; }
    [Parameter] public string SearchTitleText { get; set; }
    /// <summary>
    /// Called here with true on a match. Children get a lambda that reads this property when
    /// invoked, so they reach whatever delegate is assigned at that moment.
    /// </summary>
    [Parameter] public Action<bool> ComponentHasLink { get; set; }
    [CascadingParameter(Name = nameof(SearchTerm))] public string SearchTerm { get; set; }
    [CascadingParameter(Name = nameof(SearchViewModel))] public SearchViewModel SearchViewModel { get; set; }
    [Parameter] public bool IsVisible { get; set; }
    [Parameter] public int Depth { get; set; }
    [Inject] private IUISearchService uiSearchService { get; set; } = null;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!ShouldRenderComponent())
            return;

        builder.OpenElement(0, "div");
        // Hidden hits stay in the tree with the d-none class; IsVisible true gives
        // "search-property d-flex".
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
        builder.AddComponentParameter(12, "Action", GetEntityListAction);
        builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(14, "Depth", Depth);
        builder.CloseComponent();

        // A whitespace text node like Razor output. It holds sequence 15, so any added frame needs
        // an unused number.
        builder.AddMarkupContent(15, "\n\n            ");

        builder.OpenComponent<WhereConstraintsSearchResult>(16);
        builder.AddComponentParameter(17, "BaseEditModel", GetEntityListAction);
        // Throws InvalidCastException if WhereConstraints is not a ConstraintsEditModel; a null
        // value is passed on as null.
        builder.AddComponentParameter(18, "Constraints", (ConstraintsEditModel)GetEntityListAction.WhereConstraints);
        builder.AddComponentParameter(19, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(20, "Depth", Depth);
        builder.AddComponentParameter(21, "IsAction", true);
        builder.AddComponentParameter(22, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(23, "Title", "Where Constraints:");
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        if (GetEntityListAction == null)
            return false;
 
        // True only for a non-empty SearchTerm that CheckModel accepts; a null action was already
        // turned away above.
        var result = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(GetEntityListAction, SearchViewModel, SearchTerm, true);
        if (result)
        {
            ComponentHasLink(result);
        }

        return result;
    }

    private string GenerateLink()
    {
        // An ID of 7 with segments ["a", "b"] builds "/grapheditor/7/a/b"; each segment gets a
        // leading slash.
        var result = "";
        result += "/grapheditor/" + Solution.Configuration.ID;
        foreach (var urlSegment in UrlSegments)
        {
            result += $"/{urlSegment}";
        }

        return result;
    }
}
