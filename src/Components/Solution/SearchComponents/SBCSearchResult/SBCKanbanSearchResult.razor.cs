/*
 * Decides whether a business controller's Kanban board or any of its columns matches the cascaded
 * search term, and builds the editor link for that result from the UrlSegments parameter.
 * ShouldRenderComponent first requires a search term and a board, then checks the board model
 * before its columns through the injected search service.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Services.EditorServices;
using System;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.SBCSearchResult;

public partial class SBCKanbanSearchResult
{
    [Parameter]
    public string? SearchTitleText { get; set; }

    [Parameter]
    public string[]? UrlSegments { get; set; }

    [Parameter]
    public BusinessControllerEditModel? SBC { get; set; }

    [Parameter]
    public Action<bool>? ComponentHasLink { get; set; }

    [CascadingParameter(Name = "SearchTerm")]
    public string? SearchTerm { get; set; }

    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel? SearchViewModel { get; set; }

    [Parameter]
    public bool IsVisible { get; set; }

    [Parameter]
    public int Depth { get; set; }

    [Inject]
    private IUISearchService uiSearchService { get; set; } = null;

    [Inject]
    private ISearchEditService searchService { get; set; } = null;

    private bool ShouldRenderComponent()
    {
        // A null or empty search term hides the component even when the board would otherwise
        // match.
        if (!string.IsNullOrEmpty(SearchTerm) && SBC is not null && SBC.Kanban is not null)
        {
            if (uiSearchService.CheckModel<KanbanModel>(SBC?.Kanban, SearchViewModel, SearchTerm))
            {
                return true;
            }

            if (HasKanbanColumn())
            {
                return true;
            }
        }

        return false;
    }

    private bool HasKanbanColumn()
    {
        var hasKanbanColumn = false;
        // Missing columns or an empty list mean no match, and the loop stops at the first matching
        // column.
        if (SBC?.Kanban?.KanbanColumns is not null && SBC.Kanban.KanbanColumns.Columns is not null && SBC.Kanban.KanbanColumns.Columns.Count > 0)
        {
            foreach (var column in SBC.Kanban.KanbanColumns.Columns)
            {
                if (uiSearchService.CheckModel<KanbanColumn>(column, SearchViewModel, SearchTerm))
                {
                    hasKanbanColumn = true;
                    break;
                }
            }
        }

        return hasKanbanColumn;
    }

    private string GenerateLink()
    {
        // Unlike the extended-method link, no BusinessControllers segment is added here, so
        // callers must supply it: ID 7 with segments ["BusinessControllers", "x"] gives
        // /Editor/7/BusinessControllers/x.
        var url = $"/Editor/{Solution.Configuration.ID}";

        foreach (var url_seg in UrlSegments)
        {
            url += $"/{url_seg}";
        }

        return url;
    }
}
