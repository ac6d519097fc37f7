/*
 * Displays a data parser action as a search hit when it matches the cascaded search term, and
 * renders nothing when it does not. BuildRenderTree calls ShouldRenderComponent first, which runs
 * the search service check and, on success, reports true to the parent through ComponentHasLink. A
 * match draws a bold link to the action's graph editor page and a generic result for the action's
 * fields. It then adds a parameter result when an input parameter is set, and one generic result
 * per parse parameter. Every child reports its own matches upward by wrapping the same callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult;

public class DataParserActionSearchResult : PelvevanSolutionComponentBase
{
    [Parameter]
    public DataParserAction DataParserAction { get; set; }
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
        // Exiting here produces an empty tree, so a non-matching action occupies no space in the
        // results.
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
        // The action itself is passed as BaseEditModel. Its parameters are rendered separately
        // below.
        builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
        builder.AddComponentParameter(12, "BaseEditModel", DataParserAction);
        builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
        builder.AddComponentParameter(14, "IsAction", true);
        builder.AddComponentParameter(15, "Depth", Depth);
        builder.CloseComponent();

        // The input parameter section is drawn only when InputParameter is set. The child still
        // receives the whole action as BaseEditModel, not the parameter object.
        if (DataParserAction.InputParameter is not null)
        {
            builder.OpenComponent<PelvevanParameterSearchResult>(16);
            builder.AddComponentParameter(17, "BaseEditModel", DataParserAction);
            builder.AddComponentParameter(18, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
            builder.AddComponentParameter(19, "UrlSegments", UrlSegments);
            builder.AddComponentParameter(20, "IsAction", true);
            builder.AddComponentParameter(21, "Depth", Depth);
            builder.CloseComponent();
        }

        // A null ParseParameters skips the loop, and an empty list renders no parse entries.
        if (DataParserAction.ParseParameters is not null)
        {
            foreach (var parseParameter in DataParserAction.ParseParameters)
            {
                // Every iteration reuses the same sequence numbers, which is how Blazor expects
                // repeated output from one source position. Without keys, the entries are matched
                // by position when the list changes.
                builder.OpenComponent<GenericL1SearchResultComponent>(22);
                builder.AddComponentParameter(23, "SearchTitleText", "Parse Parameter :");
                builder.AddComponentParameter(24, "ComponentHasLink", new Action<bool>(variable => ComponentHasLink.Invoke(variable)));
                builder.AddComponentParameter(25, "IsAction", true);
                builder.AddComponentParameter(26, "BaseEditModel", parseParameter);
                builder.AddComponentParameter(27, "UrlSegments", UrlSegments);
                builder.AddComponentParameter(28, "Depth", Depth);
                builder.CloseComponent();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private bool ShouldRenderComponent()
    {
        if (DataParserAction is not null)
        {
            // The term is checked before the service call, so an empty term never reaches
            // CheckModel.
            var check = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel<DataParserAction>(DataParserAction, SearchViewModel, SearchTerm, true);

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
        // Example: ID 12 with ["parsers", "4"] builds /grapheditor/12/parsers/4, with each segment
        // joined after a slash in order.
        baseUrl = baseUrl + "/grapheditor/" + Solution.Configuration.ID.ToString();

        foreach (var urlSegment in UrlSegments)
        {
            baseUrl = baseUrl + "/" + urlSegment;
        }

        return baseUrl;
    }
}
