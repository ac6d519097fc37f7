/*
 * Shows a search hit for a business controller edit model as a bold link to its editor page,
 * followed by a nested generic result for the same model. ShouldRenderComponent gates rendering by
 * asking the search service whether the model matches the cascaded search term. On a match, it
 * reports this upward through ComponentHasLink before any markup is built. IsVisible only switches
 * the wrapper between d-flex and d-none, so a matching but hidden result still renders and still
 * reports its link.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Configuration;
namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.SBCSearchResult;

public class SBCAttributeSearchResult : PelvevanSolutionComponentBase
{
    [Parameter] public string SearchTitleText { get; set; }

    [Parameter] public string[] UrlSegments { get; set; }

    [Parameter] public BusinessControllerEditModel SBC { get; set; }

    [Parameter] public Action<bool> ComponentHasLink { get; set; }

    [CascadingParameter(Name = "SearchTerm")]
    public string SearchTerm { get; set; }

    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel SearchViewModel { get; set; }

    [Parameter] public bool IsVisible { get; set; }

    [Parameter] public int Depth { get; set; }

    [Inject] private IUISearchService uiSearchService { get; set; } = null;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!ShouldRenderComponent())
        {
            return;
        }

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
        builder.OpenComponent<GenericL1SearchResultComponent>(10);
        builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(hasLink => ComponentHasLink(hasLink)));
        builder.AddComponentParameter(12, "BaseEditModel", SBC);
        builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(14, "Depth", Depth);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        if (SBC != null)
        {
            // A null or empty search term short-circuits to false without calling the search
            // service, so nothing renders and the parent is not notified.
            var renderSelf = !string.IsNullOrEmpty(SearchTerm) && 
                             uiSearchService.CheckModel<BusinessControllerEditModel>(SBC, SearchViewModel, SearchTerm, false);
            if (renderSelf)
            {
                // Only matches are reported, and a non-match never calls the callback with false.
                ComponentHasLink(renderSelf);
            }

            return renderSelf;
        }

        return false;
    }

    private string GenerateLink()
    {
        var url = "";
        // Builds /Editor/{id}, then appends each segment with a leading slash, so ID 7 with
        // segments ["a","b"] gives /Editor/7/a/b.
        url += $@"/Editor/{Solution.Configuration.ID}";
        foreach (var seg in UrlSegments)
        {
            url += $@"/{seg}";
        }

        return url;
    }

}
