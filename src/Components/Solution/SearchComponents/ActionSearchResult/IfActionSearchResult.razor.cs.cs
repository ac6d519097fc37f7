/*
 * Renders a search hit for an IfAction when the action is set and the search service matches it
 * against the cascaded search term, after first calling ComponentHasLink with true. It shows a
 * bold link into the graph editor, then a generic result for the action's fields and an
 * or-constraints result titled "Conditions:" built from the action's OrConstraint collection.
 */
namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;

using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Models;
using Services;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.CopyAction;

public class IfActionSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public IfAction IfAction { get; set; }
    [Parameter] public string[] UrlSegments { get; set; }
    [Parameter] public string SearchTitleText { get; set; }
    [Parameter] public Action<bool> ComponentHasLink { get; set; }
    [CascadingParameter(Name = nameof(SearchTerm))] public string SearchTerm { get; set; }
    [CascadingParameter(Name = nameof(SearchViewModel))] public SearchViewModel SearchViewModel { get; set; }
    [Parameter] public bool IsVisible { get; set; }
    /// <summary>
    /// Passed unchanged to both child results.
    /// </summary>
    [Parameter] public int Depth { get; set; }
    [Inject] private IUISearchService uiSearchService { get; set; } = null;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!ShouldRenderComponent())
            return;

        builder.OpenElement(0, "div");
        // Only the class reacts to IsVisible: with false the result is "search-property d-none",
        // and the subtree is still built.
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

        builder.OpenComponent<GenericL1SearchResultComponent>(10);
        builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(12, "BaseEditModel", IfAction);
        builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(14, "Depth", Depth);
        builder.AddComponentParameter(15, "IsAction", true);
        builder.CloseComponent();

        // Whitespace text node at sequence 16. New frames need fresh fixed sequence numbers so
        // Blazor's diff stays aligned.
        builder.AddMarkupContent(16, "\n            ");

        builder.OpenComponent<OrConstraintsSearchResult>(17);
        builder.AddComponentParameter(18, "BaseEditModel", IfAction);
        // Each entry of OrConstraint is cast and copied, in order, into a new list on every
        // render. A null OrConstraint throws ArgumentNullException, and an entry of another type
        // throws InvalidCastException.
        builder.AddComponentParameter(19, "OrConstraints", IfAction.OrConstraint.Cast<ConstraintsEditModel>().ToList());
        builder.AddComponentParameter(20, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
        builder.AddComponentParameter(21, "Depth", Depth);
        builder.AddComponentParameter(22, "IsAction", true);
        builder.AddComponentParameter(23, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(24, "Title", "Conditions:");
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        // A missing IfAction renders nothing and skips both CheckModel and the callback.
        if( IfAction == null)
            return false;

        var result = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(IfAction, SearchViewModel, SearchTerm, true);
        if (result)
        {
            // Runs during rendering, so the parent is told on each matching render; an unset
            // ComponentHasLink throws here.
            ComponentHasLink(result);
        }

        return result;
    }

    private string GenerateLink()
    {
        // Starts from "/grapheditor/" plus the configuration ID and adds "/segment" per entry: ID
        // 9 with ["if", "2"] gives "/grapheditor/9/if/2".
        var result = "";
        result += "/grapheditor/" + Solution.Configuration.ID;
        foreach (var urlSegment in UrlSegments)
        {
            result += $"/{urlSegment}";
        }

        return result;
    }
}
