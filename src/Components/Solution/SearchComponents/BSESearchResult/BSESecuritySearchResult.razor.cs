/*
 * Renders the security section of a business entity's search results when a search term is set and
 * the entity's Security model matches it. HasSecurity acts as the gate and, on a match, reports to
 * the parent through BSEHasSecurity before anything is drawn. The body holds a bold link built
 * from the solution ID and UrlSegments. After it come up to four groups for the security
 * attribute, prechecks, filters and exceptions, each shown only when its own predicate finds a
 * match. Each child result gets UrlSegments plus a fixed section segment and a callback that
 * forwards its link flag to BSEHasSecurity.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services.EditorServices;
using Microsoft.AspNetCore.Components.Rendering;
#pragma warning disable 1591

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.BSESearchResult
{
    public class BSESecuritySearchResult : global::PelvevanSolutionComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The empty-term check comes first, so with no search term neither HasSecurity, the
            // service nor the callback is touched. Past this point BusinessEntityEditModel must be
            // non-null, because HasSecurity reads its Security.
            if (string.IsNullOrEmpty(SearchTerm) || !HasSecurity())
            {
                return;
            }

            __builder.OpenElement(0, "div");
            // IsVisible only swaps d-flex and d-none; the groups below are still built, and their
            // children can still report matches while hidden.
            __builder.AddAttribute(1, "class", "search-property " + (IsVisible ? "d-flex" : "d-none"));

            __builder.OpenElement(2, "div");
            __builder.OpenComponent<MatchResultLink>(3);
            __builder.AddComponentParameter(4, "IsBold", true);
            __builder.AddComponentParameter(5, "Href", GenerateLink());
            __builder.AddComponentParameter(6, "Text", SearchTitleText);
            __builder.CloseComponent();
            __builder.CloseElement();

            // The attribute group passes the whole Security model as the child's edit model, and
            // its test is the only one here that calls CheckModel with false as the last argument.
            if (IsAttribute())
            {
                __builder.OpenElement(7, "div");
                __builder.AddAttribute(8, "class", "search-group");
                __builder.OpenComponent<GenericL1SearchResultComponent>(9);
                __builder.AddComponentParameter(10, "ComponentHasLink", new Action<bool>(val => BSEHasSecurity.Invoke(val)));
                __builder.AddComponentParameter(11, "SearchTitleText", "Attribute:");
                __builder.AddComponentParameter(12, "BaseEditModel", BusinessEntityEditModel.Security);
                // Concat builds a new array, so UrlSegments itself is left unchanged; for example
                // [E] becomes [E, Attribute] for this child only.
                __builder.AddComponentParameter(13, "UrlSegments", UrlSegments.Concat(new[] { "Attribute" }).ToArray());
                __builder.AddComponentParameter(14, "Depth", Depth);
                __builder.CloseComponent();
                __builder.CloseElement();
            }

            // The group opens when at least one precheck matches, but then every precheck in the
            // list is rendered as a child, not just the matching ones.
            if (IsPrecheck())
            {
                __builder.OpenElement(15, "div");
                __builder.AddAttribute(16, "class", "search-group");
                // The same sequence numbers are reused on every pass of the loop; with no keys,
                // Blazor pairs these sibling children by their order in the list.
                foreach (var precheck in BusinessEntityEditModel.Security.PreChecks.PreCheck)
                {
                    __builder.OpenComponent<GenericL1SearchResultComponent>(17);
                    __builder.AddComponentParameter(18, "ComponentHasLink", new Action<bool>(val => BSEHasSecurity.Invoke(val)));
                    __builder.AddComponentParameter(19, "BaseEditModel", precheck);
                    __builder.AddComponentParameter(20, "SearchTitleText", "Precheck:");
                    __builder.AddComponentParameter(21, "UrlSegments", UrlSegments.Concat(new[] { "Prechecks" }).ToArray());
                    __builder.AddComponentParameter(22, "Depth", Depth);
                    __builder.CloseComponent();
                }
                __builder.CloseElement();
            }

            // Same pattern as the prechecks: a single matching filter opens the group, and all
            // filters are then rendered.
            if (IsFilter())
            {
                __builder.OpenElement(23, "div");
                __builder.AddAttribute(24, "class", "search-group");
                foreach (var filter in BusinessEntityEditModel.Security.Filters.Filter)
                {
                    __builder.OpenComponent<GenericL1SearchResultComponent>(25);
                    __builder.AddComponentParameter(26, "ComponentHasLink", new Action<bool>(val => BSEHasSecurity.Invoke(val)));
                    __builder.AddComponentParameter(27, "BaseEditModel", filter);
                    __builder.AddComponentParameter(28, "SearchTitleText", "Filter:");
                    // Filter links use the "Filters" segment.
                    __builder.AddComponentParameter(29, "UrlSegments", UrlSegments.Concat(new[] { "Filters" }).ToArray());
                    __builder.AddComponentParameter(30, "Depth", Depth);
                    __builder.CloseComponent();
                }
                __builder.CloseElement();
            }

            // Same pattern again for exceptions, whose child links end in the Exceptions segment.
            if (IsException())
            {
                __builder.OpenElement(31, "div");
                __builder.AddAttribute(32, "class", "search-group");
                foreach (var exception in BusinessEntityEditModel.Security.Exceptions.Exception)
                {
                    __builder.OpenComponent<GenericL1SearchResultComponent>(33);
                    __builder.AddComponentParameter(34, "ComponentHasLink", new Action<bool>(val => BSEHasSecurity.Invoke(val)));
                    __builder.AddComponentParameter(35, "BaseEditModel", exception);
                    __builder.AddComponentParameter(36, "SearchTitleText", "Exception:");
                    __builder.AddComponentParameter(37, "UrlSegments", UrlSegments.Concat(new[] { "Exceptions" }).ToArray());
                    __builder.AddComponentParameter(38, "Depth", Depth);
                    __builder.CloseComponent();
                }
                __builder.CloseElement();
            }

            __builder.CloseElement();
        }

        /// <summary>
        /// Provides CheckModel for HasSecurity and the four section predicates.
        /// </summary>
        [Inject]
        private IUISearchService uiSearchService { get; set; }

        [Inject]
        private ISearchEditService searchService { get; set; }

        /// <summary>
        /// A null or empty value suppresses the whole component before any service call.
        /// </summary>
        [CascadingParameter(Name = "SearchTerm")]
        public string SearchTerm { get; set; }

        [CascadingParameter(Name = "SearchViewModel")]
        public SearchViewModel SearchViewModel { get; set; }

        /// <summary>
        /// Cascaded under the name BSE; its Security model and the PreChecks, Filters and
        /// Exceptions collections are read on each render.
        /// </summary>
        [CascadingParameter(Name = "BSE")]
        public BusinessEntityEditModel BusinessEntityEditModel { get; set; }

        /// <summary>
        /// Must be supplied: HasSecurity calls it while rendering, and every child forwards its
        /// link flag to it.
        /// </summary>
        [Parameter]
        public Action<bool> BSEHasSecurity { get; set; }

        [Parameter]
        public string SearchTitleText { get; set; }

        [Parameter]
        public String[] UrlSegments { get; set; }

        [Parameter]
        public bool IsVisible { get; set; } = false;

        [Parameter]
        public int Depth { get; set; } = 0;

        /// <summary>
        /// Builds /Editor/ followed by the solution ID and each segment joined by slashes; for ID
        /// text 42 and [E, Security] it gives /Editor/42/E/Security.
        /// </summary>
        private string GenerateLink()
        {
            string link = "";
            link += "/Editor/" + Solution.Configuration.ID.ToString();

            foreach(var ent in UrlSegments)
            {
                link += "/" + ent;
            }

            return link;
        }


        /// <summary>
        /// Tests the whole Security model with the final flag true. On a hit it reports true
        /// through BSEHasSecurity before returning; it never invokes the callback with false.
        /// </summary>
        private bool HasSecurity()
        {

            bool isHidden = uiSearchService.CheckModel(BusinessEntityEditModel.Security, SearchViewModel, SearchTerm, true);

            if (isHidden)
            {
                BSEHasSecurity.Invoke(true);
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Checks Security for null before testing it, so this group is skipped when the entity has
        /// no security model.
        /// </summary>
        private bool IsAttribute()
        {

            var attributeWithLink =
                    BusinessEntityEditModel.Security != null && uiSearchService.CheckModel(BusinessEntityEditModel.Security, SearchViewModel, SearchTerm, false);

            return attributeWithLink;
        }

        /// <summary>
        /// Stops at the first matching precheck; a null PreChecks container or an empty list gives
        /// false.
        /// </summary>
        private bool IsPrecheck()
        {
            if(BusinessEntityEditModel.Security.PreChecks != null)
            {
                foreach (var precheck in BusinessEntityEditModel.Security.PreChecks.PreCheck)
                {
                    var prechectWithLink = uiSearchService.CheckModel(precheck, SearchViewModel, SearchTerm, true);

                    if (prechectWithLink) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stops at the first matching filter; a null Filters container or an empty list gives
        /// false.
        /// </summary>
        private bool IsFilter()
        {
            if (BusinessEntityEditModel.Security.Filters != null)
            {
                foreach (var filter in BusinessEntityEditModel.Security.Filters.Filter)
                {
                    var filterWithLink = uiSearchService.CheckModel(filter, SearchViewModel, SearchTerm, true);

                    if (filterWithLink) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stops at the first matching exception; a null Exceptions container or an empty list
        /// gives false.
        /// </summary>
        private bool IsException()
        {
            if (BusinessEntityEditModel.Security.Exceptions != null)
            {
                foreach (var exception in BusinessEntityEditModel.Security.Exceptions.Exception)
                {
                    var exceptionWithLink = uiSearchService.CheckModel(exception, SearchViewModel, SearchTerm, true);

                    if (exceptionWithLink) return true;
                }
            }

            return false;
        }
    }
}
