/*
 * Shows a create-entity action as a search hit when it matches the cascaded search term, and
 * renders nothing otherwise. BuildRenderTree gates on ShouldRenderComponent, which queries the
 * search service and reports true to the parent through ComponentHasLink on a match. The matched
 * output is a bold link from GenerateLink, a child result for the action's base fields and, when
 * the action has create parameters, a parameters result. The callback given to the parameters
 * child also stores its value in hasParameter, and that value is handed back to the child as
 * HasParameter on the following render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;

public class CreateEntityActionSearchResult : PelvevanSolutionComponentBase
{
    [Parameter]
    public CreateEntityAction CreateEntityAction { get; set; }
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
        // A non-match leaves this component's render tree empty, so none of the markup below is
        // produced.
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

        // This child takes the action under the parameter name Action, not BaseEditModel as the
        // generic result components do.
        builder.OpenComponent<ActionBaseModelSerachResult>(10);
        builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
        builder.AddComponentParameter(12, "Action", CreateEntityAction);
        builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(14, "Depth", Depth);
        builder.CloseComponent();

        // When CreateParameters is null the whole parameters block is skipped, and its frames are
        // simply absent from this render.
        if (CreateEntityAction.CreateParameters is not null)
        {
            builder.OpenComponent<PelvevanParametersSearchResult>(15);
            // Besides forwarding the match, this callback records it in hasParameter. Assigning a
            // field does not itself trigger a render, so the child sees the stored value only when
            // this component renders again.
            builder.AddComponentParameter(16, "ComponentHasLink", new Action<bool>(val =>
            {
                ComponentHasLink.Invoke(val);
                hasParameter = val;
            }));
            builder.AddComponentParameter(17, "Depth", Depth);
            builder.AddComponentParameter(18, "HasParameter", hasParameter);
            builder.AddComponentParameter(19, "IsAction", true);
            builder.AddComponentParameter(20, "Parameters", CreateEntityAction.CreateParameters);
            builder.AddComponentParameter(21, "SearchTitleText", "CreateParameters:");
            builder.AddComponentParameter(22, "UrlSegments", UrlSegments);
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        if (CreateEntityAction is not null)
        {
            // The search service is consulted only for a non-empty term, because the &&
            // short-circuits.
            var check = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel<CreateEntityAction>(CreateEntityAction, SearchViewModel, SearchTerm, true);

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
        var baseUrl = "";
        // Example: ID 42 with ["flows", "3"] produces /grapheditor/42/flows/3.
        baseUrl = baseUrl + "/grapheditor/" + Solution.Configuration.ID.ToString();
        foreach (var urlSegment in UrlSegments)
        {
            baseUrl = baseUrl + "/" + urlSegment;
        }

        return baseUrl;
    }

    /// <summary>
    /// Starts false. It is written only by the parameters child's callback and read when building
    /// that child's HasParameter.
    /// </summary>
    private bool hasParameter = false;
}
