/*
 * Decides whether a business controller has any search hit among its extended methods, and builds
 * editor links under its BusinessControllers path. SBCHasSearchResult walks each extended method
 * and hands it to SBCHasExtednedMethod. That method asks the injected search service to check the
 * extended method and its nested models against the cascaded view model and term. The first hit
 * stops the search, and ComponentHasLink is invoked with true before returning, so the parent
 * learns this component has a link. It is never invoked with false here.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.PelvevanModels;
using System;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.SBCSearchResult;

public partial class SBCExtendedMethodSearchResult
{
    [CascadingParameter(Name = "SearchTerm")]
    public string? SearchTerm { get; set; }
    [CascadingParameter(Name = "SearchViewModel")]
    public SearchViewModel? SearchViewModel { get; set; }
    [CascadingParameter(Name = "SBC")]
    public BusinessControllerEditModel SBC { get; set; }

    [Parameter]
    public Action<bool> ComponentHasLink { get; set; }

    [Inject]
    private IUISearchService uiSearchService { get; set; } = null;

    private int depth = 0;

    /// <summary>
    /// Builds the URL from the solution's configuration ID plus one segment per array entry, kept
    /// in order; for ID 7 and segments ["a", "b"] it yields /Editor/7/BusinessControllers/a/b, and
    /// an empty array yields /Editor/7/BusinessControllers.
    /// </summary>
    private string GenerateLink(string[] urlSegments)
    {
        var url = "";

        url += "/Editor/" + Solution.Configuration.ID.ToString() + "/BusinessControllers";

        foreach (var url_seg in urlSegments)
            url += "/" + url_seg;

        return url;
    }

    // Check if the extened method has search result
    private bool SBCHasExtednedMethod(ExtendedMethod ex)
    {
        // Checks run in this order: the extended method itself, then the failure URL's parameters
        // and that URL, then the success URL's parameters and that URL, then the wrapped method.
        // Each check runs only if every earlier one missed.
        var HasSearchResult = uiSearchService.CheckModel<ExtendedMethod>(ex, SearchViewModel, SearchTerm);
        if (HasSearchResult)
        {
            ComponentHasLink.Invoke(true);
            return true;
        }
        else if (ex.FailureUrl != null)
        {
            if (ex.FailureUrl.Parameters.Parameters != null)
            {
                foreach (var param in ex.FailureUrl.Parameters.Parameters)
                {

                    HasSearchResult = uiSearchService.CheckModel<PelvevanParameter>(param, SearchViewModel, SearchTerm);
                    if (HasSearchResult)
                    {
                        ComponentHasLink.Invoke(true);
                        return true;
                    }
                }
            }
            HasSearchResult = uiSearchService.CheckModel<NewNavigationUrl>(ex.FailureUrl, SearchViewModel, SearchTerm);
            if (HasSearchResult)
            {
                ComponentHasLink.Invoke(true);
                return true;
            }
        }
        // This is a plain if, not an else if, so when the failure URL exists but nothing under it
        // matched, the success URL is still checked.
        if (ex.SuccessUrl != null)
        {
            if (ex.SuccessUrl.Parameters.Parameters != null)
            {
                foreach (var param in ex.SuccessUrl.Parameters.Parameters)
                {
                    HasSearchResult = uiSearchService.CheckModel<PelvevanParameter>(param, SearchViewModel, SearchTerm);
                    if (HasSearchResult)
                    {
                        ComponentHasLink.Invoke(true);
                        return true;
                    }
                }
            }
            HasSearchResult = uiSearchService.CheckModel<NewNavigationUrl>(ex.SuccessUrl, SearchViewModel, SearchTerm);
            if (HasSearchResult)
            {
                ComponentHasLink.Invoke(true);
                return true;
            }
        }
        if (ex.Method != null)
        {
            HasSearchResult = uiSearchService.CheckModel<Pelvevan.Models.EditModel.Controller.Method>(ex.Method, SearchViewModel, SearchTerm);
            if (HasSearchResult)
            {
                ComponentHasLink.Invoke(true);
                return true;
            }

        }

        return false;
    }

    // Check if the SBC/SBE has search result in Extended Methods
    private bool SBCHasSearchResult()
    {
        // A null ExtendedMethods container or a null list counts as no result rather than an
        // error.
        if (SBC.ExtendedMethods != null && SBC.ExtendedMethods.ExtendedMethod != null)
        {
            foreach (var extendedMethodEditModel in SBC.ExtendedMethods.ExtendedMethod)
            {
                if (SBCHasExtednedMethod(extendedMethodEditModel))
                    return true;
            }
        }
        return false;
    }
}
