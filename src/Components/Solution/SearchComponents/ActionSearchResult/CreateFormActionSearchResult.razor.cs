/*
 * Presents a create-entity form action as a search hit if it matches the cascaded search term, and
 * produces no output otherwise. ShouldRenderComponent decides this by asking the search service,
 * and on a match it first reports true upward through ComponentHasLink. The rendered result links
 * to the action's graph editor page, lists a base-fields child result and, when create parameters
 * exist, a parameters child. That parameters child's reports are both forwarded to the parent and
 * kept in hasParameter, which returns to the child as HasParameter when this component next
 * renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;
public class CreateFormActionSearchResult : PelvevanSolutionComponentBase 
{
    [Parameter]
    public CreateEntityFormAction CreateEntityFormAction { get; set; }
    [Inject]
    private IActionTemplateService atService { get; set; } = null;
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
        // The outer div is always emitted for a match; visibility only toggles the Bootstrap class
        // between d-flex and d-none.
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

        // The action is handed over as Action, and matches inside it reach the parent through the
        // wrapped callback.
        builder.OpenComponent<ActionBaseModelSerachResult>(10);
        builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
        builder.AddComponentParameter(12, "Action", CreateEntityFormAction);
        builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(14, "Depth", Depth);
        builder.CloseComponent();

        // A null CreateParameters omits the parameters child entirely, so no HasParameter value is
        // sent that render.
        if (CreateEntityFormAction.CreateParameters is not null)
        {
            builder.OpenComponent<PelvevanParametersSearchResult>(15);
            // The value is forwarded first and then stored. The stored value is read as
            // HasParameter only on a later render of this component.
            builder.AddComponentParameter(16, "ComponentHasLink", new Action<bool>(val =>
            {
                ComponentHasLink.Invoke(val);
                hasParameter = val;
            }));
            builder.AddComponentParameter(17, "Depth", Depth);
            builder.AddComponentParameter(18, "HasParameter", hasParameter);
            builder.AddComponentParameter(19, "IsAction", true);
            builder.AddComponentParameter(20, "Parameters", CreateEntityFormAction.CreateParameters);
            // The title text here has no trailing colon, unlike the label used by the
            // create-entity result.
            builder.AddComponentParameter(21, "SearchTitleText", "CreateParameters");
            builder.AddComponentParameter(22, "UrlSegments", UrlSegments);
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        if (CreateEntityFormAction is not null)
        {
            // If the term is null or empty the result is false at once, and CheckModel is not
            // called.
            var check = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel<CreateEntityFormAction>(CreateEntityFormAction, SearchViewModel, SearchTerm, true);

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
        
            // Example: ID 9 with ["forms", "2"] gives /grapheditor/9/forms/2, and no segments give
            // /grapheditor/9.
            baseUrl = baseUrl + "/grapheditor/" + Solution.Configuration.ID.ToString();
      
        foreach (var urlSegment in UrlSegments)
        {
            baseUrl = baseUrl + "/" + urlSegment;
        }

        return baseUrl;
    }

    /// <summary>
    /// Holds the last value the parameters child reported. It starts false until that child's
    /// callback runs.
    /// </summary>
    private bool hasParameter = false;
}
