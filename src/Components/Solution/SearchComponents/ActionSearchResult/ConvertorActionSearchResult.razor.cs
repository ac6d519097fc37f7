/*
 * Renders a convertor action as a search hit, or nothing when the cascaded search term does not
 * match it. BuildRenderTree runs ShouldRenderComponent first. That method checks the action
 * through the search service and reports a match to the parent through ComponentHasLink. On a
 * match the output is a bold link to the action's graph editor page, followed by a single generic
 * child result for the action's fields, which passes its own matches up through the same callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;

public class ConvertorActionSearchResult : PelvevanSolutionComponentBase
{
    [Parameter]
    public ConvertorAction ConvertorAction { get; set; }
    [Parameter]
    public string[] UrlSegments { get; set; }
    [Parameter]
    public string SearchTitleText { get; set; }
    [Parameter]
    public Action<bool> ComponentHasLink { get; set; }
    [CascadingParameter(Name = "SearchTerm")]
    public string SearchTerm { get; set; }
    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel SearchViewModel { get; set; }
    [Inject]
    private IUISearchService uiSearchService { get; set; } = null;
    [Parameter]
    public bool IsVisible { get; set; }
    [Parameter]
    public int Depth { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!ShouldRenderComponent())
        {
            return;
        }

        builder.OpenElement(0, "div");
        // A hidden match keeps its markup and receives d-none, while a visible one receives
        // d-flex.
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
        // Wrapping the callback lets the child report nested hits to this component's parent
        // without this component tracking them itself.
        builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
        builder.AddComponentParameter(12, "BaseEditModel", ConvertorAction);
        builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(14, "IsAction", true);
        builder.AddComponentParameter(15, "Depth", Depth);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        if (ConvertorAction is not null)
        {
            // A null action, a null or empty term, or a failed CheckModel all yield false. The
            // service is not called when the term is empty.
            var check = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel<ConvertorAction>(ConvertorAction, SearchViewModel, SearchTerm, true);

            if (check)
            {
                ComponentHasLink.Invoke(check);
            }

            return check;
        }
        else
        {
            return false;
        }

    }

    private string GenerateLink()
    {
        string baseUrl = "";
        // Segments are appended after a slash in array order; for example, ID 5 with ["a", "b"]
        // gives /grapheditor/5/a/b.
        baseUrl = baseUrl + "/grapheditor/" + Solution.Configuration.ID.ToString();

        foreach (var urlSegment in UrlSegments)
        {
            baseUrl = baseUrl + "/" + urlSegment;
        }

        return baseUrl;
    }
}
