/*
 * Code-behind for a search-result component for one BaseEntityEditModel, deciding whether it
 * matches the cascaded search term and view model. HasSearchResult first checks the entity itself
 * through the injected search service. Failing that, it falls back to HasProperty, which scans the
 * entity's properties. The three per-property helpers each run one of those checks alone for a
 * single given property.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;

public partial class BaseEntitySearchResult : PelvevanSolutionComponentBase
{
    [Parameter]
    public BaseEntityEditModel BaseEntityEditModel { get; set; } = null!;

    [CascadingParameter(Name = "SearchTerm")]
    public string? SearchTerm { get; set; }

    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel SearchViewModel { get; set; } = null!;

    private bool showToggle;

    bool isVisible = true;

    #region Properties
    [Inject]
    private IUISearchService uiSearchService { get; set; } = null!;
    [Inject]
    private IEditorAppState editorState { get; set; } = null!;
    [Inject]
    private ISearchEditService searchService { get; set; } = null!;
    #endregion

    /// <summary>
    /// A match on the entity itself returns true straight away, so the property scan runs only when
    /// the entity does not match.
    /// </summary>
    private bool HasSearchResult()
    {
        if (uiSearchService.CheckModel<BaseEntityEditModel>(BaseEntityEditModel, SearchViewModel, SearchTerm, true))
        {
            return true;
        }

        return HasProperty();
    }

    int depth;


    /// <summary>
    /// Stops at the first hit, testing each property in order, then its Label, then its Input. A
    /// null Label or Input is skipped, and a null Properties container gives false. The Property
    /// collection inside it is enumerated without a null check.
    /// </summary>
    private bool HasProperty()
    {
        if (BaseEntityEditModel.Properties is not null)
        {
           foreach (Property property in BaseEntityEditModel.Properties.Property)
            {
                if (uiSearchService.CheckModel<Property>(property, SearchViewModel, SearchTerm, true))
                {
                    return true;
                }

                if (property.Label is not null)
                {
                    if (uiSearchService.CheckModel<Label>(property.Label, SearchViewModel, SearchTerm, true))
                    {
                        return true;
                    }

                }


                if (property.Input is not null)
                {
                    if (uiSearchService.CheckModel<Input>(property.Input, SearchViewModel, SearchTerm, true))
                    {
                        return true;
                    }

                }
            }
        }
       
        return false;
    }

    private bool PropertyHasSearchValue(Property property)
    {
        bool val = uiSearchService.CheckModel<Property>(property, SearchViewModel, SearchTerm, true);
        return val;
    }

    /// <summary>
    /// The null test runs before the service call, so a property without a Label yields false
    /// instead of passing null to CheckModel.
    /// </summary>
    private bool PropertyLabelHasSearchValue(Property property)
    {
        bool val = property.Label is not null && uiSearchService.CheckModel<Label>(property.Label, SearchViewModel, SearchTerm, true);
        return val;
    }

    /// <summary>
    /// Same pattern as for the Label: a property whose Input is null gives false without calling
    /// the service.
    /// </summary>
    private bool PropertyInputSearchValue(Property property)
    {
        bool val = property.Input is not null && uiSearchService.CheckModel<Input>(property.Input, SearchViewModel, SearchTerm, true);
        return val;
    }
}
