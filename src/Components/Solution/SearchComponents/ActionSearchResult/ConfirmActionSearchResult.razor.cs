/*
 * Renders one confirm action as a search hit in the editor's search results, or renders nothing
 * when it does not match. BuildRenderTree first calls ShouldRenderComponent. That method checks
 * the action against the cascaded search term and view model through the search service, and on a
 * match it tells the parent through ComponentHasLink. A matched action gets a bold link built by
 * GenerateLink to its graph editor page. Below the link comes a group of child results for the
 * action's own fields, its confirm and discard button styles and its parameter, and each child
 * reports its matches upward through the same callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;

public class ConfirmActionSearchResult : PelvevanSolutionComponentBase
{
    [Parameter]
    public ConfirmAction ConfirmAction { get; set; }
    [Inject]
    private IActionTemplateService atService { get; set; } = null;
    [Parameter]
    public string[] UrlSegments { get; set; }
    [Parameter]
    public string SearchTitleText { get; set; }
    [Parameter]
    public Action<bool> ComponentHasLink { get; set; }
    /// <summary>
    /// Supplied by an ancestor cascading value with the matching Name. A null or empty term makes
    /// the component render nothing.
    /// </summary>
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
        // Returning before any builder call leaves an empty render tree, so a non-matching action
        // takes no space at all. IsVisible, by contrast, only hides a match.
        if (!ShouldRenderComponent())
        {
            return;
        }

        builder.OpenElement(0, "div");
        // IsVisible picks between the Bootstrap classes d-flex and d-none. True gives
        // "search-property d-flex" and false gives "search-property d-none", so a hidden match
        // stays in the tree but is not displayed.
        builder.AddAttribute(1, "class", "search-property " + (IsVisible ? "d-flex" : "d-none"));

        builder.OpenElement(2, "div");
        // The sequence numbers are fixed constants per source position so that Blazor's diff can
        // match frames across renders. Changing them alters how this tree is diffed.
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
        // Each child gets a fresh wrapper around this component's callback, so a match found
        // deeper inside the action reaches whoever supplied ComponentHasLink.
        builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
        builder.AddComponentParameter(12, "BaseEditModel", ConfirmAction);
        builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(14, "Depth", Depth);
        builder.AddComponentParameter(15, "IsAction", true);
        builder.CloseComponent();
        builder.AddMarkupContent(16, "\n            ");

        // The same button style component appears twice. The two instances differ only in the
        // style they get, ConfirmButtonStyle or DiscardButtonStyle, and in their title text.
        builder.OpenComponent<ButtonStyleSearchResultComponent>(17);
        builder.AddComponentParameter(18, "ButtonStyle", ConfirmAction.ConfirmButtonStyle);
        builder.AddComponentParameter(19, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
        builder.AddComponentParameter(20, "Depth", Depth);
        builder.AddComponentParameter(21, "IsVisible", IsVisible);
        builder.AddComponentParameter(22, "IsAction", true);
        builder.AddComponentParameter(23, "SearchTitleText", "Confirm ButtonStyle:");
        builder.AddComponentParameter(24, "UrlSegments", UrlSegments);
        builder.CloseComponent();
        builder.AddMarkupContent(25, "\n            ");

        builder.OpenComponent<ButtonStyleSearchResultComponent>(26);
        builder.AddComponentParameter(27, "ButtonStyle", ConfirmAction.DiscardButtonStyle);
        builder.AddComponentParameter(28, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
        builder.AddComponentParameter(29, "Depth", Depth);
        builder.AddComponentParameter(30, "IsVisible", IsVisible);
        builder.AddComponentParameter(31, "IsAction", true);
        builder.AddComponentParameter(32, "SearchTitleText", "Discard ButtonStyle:");
        builder.AddComponentParameter(33, "UrlSegments", UrlSegments);
        builder.CloseComponent();
        builder.AddMarkupContent(34, "\n            ");

        builder.OpenComponent<PelvevanParameterSearchResult>(35);
        builder.AddComponentParameter(36, "BaseEditModel", ConfirmAction);
        builder.AddComponentParameter(37, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
        builder.AddComponentParameter(38, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(39, "IsAction", true);
        builder.AddComponentParameter(40, "Depth", Depth);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        if (ConfirmAction is not null)
        {
            // The && short-circuits, so a null or empty search term gives false without calling
            // the search service.
            var check = !string.IsNullOrEmpty(SearchTerm)  && uiSearchService.
                CheckModel<ConfirmAction>(ConfirmAction, SearchViewModel, SearchTerm, true);
            
        
            // Only a positive result is reported. The callback is never invoked with false here,
            // so the parent hears only about hits, and it hears on each render that matches.
            if(check)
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
        // Example: a configuration ID of 42 with UrlSegments ["actions", "7"] yields
        // /grapheditor/42/actions/7, while an empty array yields /grapheditor/42.
        baseUrl = baseUrl + "/grapheditor/" + Solution.Configuration.ID.ToString();

        foreach (var urlSegment in UrlSegments)
        {
            baseUrl = baseUrl + "/" + urlSegment;
        }

        return baseUrl;
    }

    private bool hasParameter = false;
}
