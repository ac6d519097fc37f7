/*
 * Renders the search hits for one lookup's OleDB definition: a bold title link into the editor, a
 * result block for the definition itself, and one block for each entry of its Where, OrderBy and
 * Select query extensions. The section appears only when there is a search term and the definition
 * matches. Each extension list is drawn only if at least one of its entries matches. Matches found
 * here or in the child blocks are reported through ComponentHasLink, which must therefore be set.
 * IsVisible hides the section with CSS without removing it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Lookup;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents
{
    public class LookupDomainSearchResult : PelvevanSolutionComponentBase
    {
        #region Private Property Injections
        [Inject]
        private IUISearchService uiSearchService { get; set; } = default!;
        #endregion Private Property Injections

        #region Cascading Parameters
        /// <summary>
        /// This the user Search term
        /// </summary>
        [CascadingParameter(Name = "SearchTerm")]
        public string SearchTerm { get; set; } = default!;

        /// <summary>
        /// This the user Search viewModel
        /// </summary>
        [CascadingParameter(Name = "SearchViewModel")]
        public SearchViewModel SearchViewModel { get; set; } = default!;
        #endregion Cascading Parameters

        #region Parameters
        [Parameter]
        public Action<bool> ComponentHasLink { get; set; } = default!;

        [Parameter]
        public string[] UrlSegments { get; set; } = default!;

        [Parameter]
        public OleDB LookupOLEDb { get; set; } = default!;

        [Parameter]
        public string SearchTitleText { get; set; } = default!;

        [Parameter]
        public bool IsVisible { get; set; }

        /// <summary>
        /// Passed unchanged to every child block, where each level adds 15 pixels of indent.
        /// </summary>
        [Parameter]
        public int Depth { get; set; } = default!;
        #endregion Parameters

        #region Rendering
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (ShouldRenderComponent())
            {
                builder.OpenElement(0, "div");
                // A hidden section still renders, so its checks and callbacks still run.
                builder.AddAttribute(1, "class", $"search-property {(IsVisible ? "d-flex" : "d-none")}");

                builder.OpenElement(2, "div");
                builder.OpenComponent<MatchResultLink>(3);
                // The title link is always bold, while the property rows ask the service whether
                // to be bold.
                builder.AddComponentParameter(4, "IsBold", true);
                builder.AddComponentParameter(5, "Href", GenerateLink());
                builder.AddComponentParameter(6, "Text", SearchTitleText);
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "search-group");

                // No title is passed, so this child hides its title line and draws its box without
                // a border.
                builder.OpenComponent<GenericL1SearchResultComponent>(9);
                // The wrapper reads ComponentHasLink when it is called, so the child reports
                // through the callback this component holds at that moment.
                builder.AddComponentParameter(10, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
                builder.AddComponentParameter(11, "BaseEditModel", LookupOLEDb);
                builder.AddComponentParameter(12, "UrlSegments", UrlSegments);
                builder.AddComponentParameter(13, "Depth", Depth);
                builder.CloseComponent();

                // The loop runs only after this check returns true, which also proves that
                // QueryExtensions, Where and Append are not null. Each entry then gets its own
                // block, and that block repeats the match check itself and draws nothing for an
                // entry that does not match.
                if (HasWHereResult())
                {
                    foreach (var model in LookupOLEDb.QueryExtensions.Where.Append)
                    {
                        builder.OpenComponent<GenericL1SearchResultComponent>(14);
                        builder.AddComponentParameter(15, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
                        builder.AddComponentParameter(16, "SearchTitleText", "Where:");
                        builder.AddComponentParameter(17, "BaseEditModel", model);
                        builder.AddComponentParameter(18, "UrlSegments", UrlSegments);
                        builder.AddComponentParameter(19, "Depth", Depth);
                        builder.CloseComponent();
                    }
                }

                if (HasOrderedByResult())
                {
                    foreach (var model in LookupOLEDb.QueryExtensions.OrderBy.Append)
                    {
                        builder.OpenComponent<GenericL1SearchResultComponent>(20);
                        builder.AddComponentParameter(21, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
                        builder.AddComponentParameter(22, "SearchTitleText", "OrderedBy:");
                        builder.AddComponentParameter(23, "BaseEditModel", model);
                        builder.AddComponentParameter(24, "UrlSegments", UrlSegments);
                        builder.AddComponentParameter(25, "Depth", Depth);
                        builder.CloseComponent();
                    }
                }

                if (HasSelectResult())
                {
                    foreach (var model in LookupOLEDb.QueryExtensions.Select.Append)
                    {
                        builder.OpenComponent<GenericL1SearchResultComponent>(26);
                        builder.AddComponentParameter(27, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
                        builder.AddComponentParameter(28, "SearchTitleText", "Select:");
                        builder.AddComponentParameter(29, "BaseEditModel", model);
                        builder.AddComponentParameter(30, "UrlSegments", UrlSegments);
                        builder.AddComponentParameter(31, "Depth", Depth);
                        builder.CloseComponent();
                    }
                }

                builder.CloseElement();
                builder.CloseElement();
            }
        }
        #endregion Rendering

        #region Private Methods

        /// <summary>
        /// Generates the navigation link based on the provided URL segments.
        /// </summary>
        /// <param name="urlSegments">The array of URL segments to be appended to the base link.</param>
        /// <returns>The navigation link based on the given URL segments and additional segments.</returns>
        private string GenerateLink(string[] urlSegments)
        {
            // Builds a lookup page path: /Solution/{ID}/Lookups followed by each segment, e.g. a
            // single segment MyLookup gives /Solution/{ID}/Lookups/MyLookup.
            var link = "";

            link += $"/Solution/{Solution.Configuration.ID}/Lookups";
            foreach (var urlSegment in urlSegments)
            {
                link += $"/{urlSegment}";
            }

            return link;
        }

        /// <summary>
        /// Generates the navigation link based on the provided URL segments.
        /// </summary>
        /// <returns>The navigation link based on the given URL segments and additional segments.</returns>
        private string GenerateLink()
        {
            // Target of the title link: the segments are appended in order under /Editor/{ID}, and
            // UrlSegments must not be null.
            var link = "";
            link += $"/Editor/{Solution.Configuration.ID}";
            foreach (var urlSegment in UrlSegments)
            {
                link += $"/{urlSegment}";
            }

            return link;
        }

        /// <summary>
        /// The service is asked only when the search term is non-empty and the definition is not
        /// null. A match raises ComponentHasLink; a miss calls nothing and returns false.
        /// </summary>
        private bool ShouldRenderComponent()
        {

            if (!string.IsNullOrEmpty(SearchTerm) && LookupOLEDb != null)
            {
                // The last argument is true here, while the child blocks leave their own flag at
                // its default of false.
                var check = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(LookupOLEDb, SearchViewModel, SearchTerm, true);
                if (check)
                {
                    ComponentHasLink.Invoke(check);
                }
                return check;
            }
            else return false;
        }

        /// <summary>
        /// Walks the Where entries and stops at the first one the service matches, telling the
        /// parent before it returns true. A null at any level, an empty list or no match returns
        /// false. The OrderBy and Select checks below follow the same steps.
        /// </summary>
        private bool HasWHereResult()
        {
            if (LookupOLEDb.QueryExtensions != null && LookupOLEDb.QueryExtensions.Where != null && LookupOLEDb.QueryExtensions.Where.Append != null)
            {
                foreach (var model in LookupOLEDb.QueryExtensions.Where.Append)
                {
                    var check = uiSearchService.CheckModel<IBaseEditModel>(model, SearchViewModel, SearchTerm, true);
                    if (check)
                    {
                        ComponentHasLink.Invoke(true);
                        return true;
                    }
                }

            }
            return false;
        }
        private bool HasOrderedByResult()
        {
            if (LookupOLEDb.QueryExtensions != null && LookupOLEDb.QueryExtensions.OrderBy != null && LookupOLEDb.QueryExtensions.OrderBy.Append != null)
            {
                foreach (var model in LookupOLEDb.QueryExtensions.OrderBy.Append)
                {
                    var check = uiSearchService.CheckModel<IBaseEditModel>(model, SearchViewModel, SearchTerm, true);
                    if (check)
                    {
                        ComponentHasLink.Invoke(true);
                        return true;
                    }
                }
            }
            return false;

        }
        private bool HasSelectResult()
        {
            if (LookupOLEDb.QueryExtensions != null && LookupOLEDb.QueryExtensions.Select != null && LookupOLEDb.QueryExtensions.Select.Append != null)
            {
                foreach (var model in LookupOLEDb.QueryExtensions.Select.Append)
                {
                    var check = uiSearchService.CheckModel<IBaseEditModel>(model, SearchViewModel, SearchTerm, true);
                    if (check)
                    {
                        ComponentHasLink.Invoke(true);
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion Private Methods
    }
}
