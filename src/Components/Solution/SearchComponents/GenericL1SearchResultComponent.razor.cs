/*
 * Renders one titled, indented block of search hits for a single model, with one link row for each
 * public property of that model. The model is either an IBaseEditModel or, when IsBaseEditModel is
 * false, any object in ObjectModel; the flag picks which one is checked and passed on. Nothing is
 * drawn unless there is a search term and the search service reports a match for the model. On a
 * match the parent is told through ComponentHasLink. Each property row is its own component and
 * decides for itself whether to show.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;
using System;
using System.Reflection;
using Pelvevan.Blazor.Editor.Models;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents
{
    public class GenericL1SearchResultComponent : PelvevanSolutionComponentBase
    {
        #region Private Property Injections
        [Inject]
        private IUISearchService uiSearchService { get; set; } = default!;

        [Inject]
        private ISearchEditService searchService { get; set; } = default!;
        #endregion Private Property Injections


        #region Parameters and Cascading Parameters
        [Parameter]
        public string SearchTitleText { get; set; } = default!;

        [Parameter]
        public string[] UrlSegments { get; set; } = default!;

        [Parameter]
        public IBaseEditModel BaseEditModel { get; set; } = default!;

        [Parameter]
        public bool IsBaseEditModel { get; set; } = true;

        /// <summary>
        /// Passed as the last argument of the search service's model check.
        /// </summary>
        [Parameter]
        public bool SearchClass { get; set; } = false;

        [Parameter]
        public Action<bool> ComponentHasLink { get; set; } = default!;

        /// <summary>
        /// Indent level; each step adds 15 pixels, so Depth 2 gives 30px of padding on the title
        /// and 30px of margin on the result box.
        /// </summary>
        [Parameter]
        public int Depth { get; set; } = 1;

        [Parameter]
        public bool IsAction { get; set; } = false;

        [Parameter]
        public object ObjectModel { get; set; } = default!;

        [CascadingParameter(Name = "SearchTerm")]
        public string SearchTerm { get; set; } = default!;


        [CascadingParameter(Name = "SearchViewModel")]
        public SearchViewModel SearchViewModel { get; set; } = default!;
        #endregion Parameters and Cascading Parameters

        #region Rendering
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (ShouldRenderComponent())
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "style", $"padding-left:{Depth * 15}px");
                // A null or empty title hides the title line, and the box below gets a border only
                // when a title is set.
                builder.AddAttribute(2, "class", string.IsNullOrEmpty(SearchTitleText) ? "d-none" : "");
                builder.AddContent(3, SearchTitleText);
                builder.CloseElement();

                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", $"search-label {(string.IsNullOrEmpty(SearchTitleText) ? "" : "border")}");
                builder.AddAttribute(6, "style", $"margin-left:{Depth * 15}px");

                if (IsBaseEditModel)
                {
                    // Every public property is handed on whatever its type; the row component
                    // draws nothing for properties that are not strings.
                    foreach (var property in BaseEditModel.GetType().GetProperties())
                    {
                        builder.OpenComponent<GenericSearchResultLinkComponent>(7);
                        builder.AddComponentParameter(8, "BaseEditModel", BaseEditModel);
                        builder.AddComponentParameter(9, "PropertyInfo", property);
                        builder.AddComponentParameter(10, "Depth", Depth);
                        builder.AddComponentParameter(11, "IsAction", IsAction);
                        builder.AddComponentParameter(12, "UrlSegments", UrlSegments);
                        builder.AddComponentParameter(13, "IsBaseEditModel", IsBaseEditModel);
                        builder.CloseComponent();
                    }
                }
                else if (ObjectModel != null)
                {
                    foreach (var property in ObjectModel.GetType().GetProperties())
                    {
                        builder.OpenComponent<GenericSearchResultLinkComponent>(14);
                        builder.AddComponentParameter(15, "IsBaseEditModel", IsBaseEditModel);
                        builder.AddComponentParameter(16, "ObjectModel", ObjectModel);
                        builder.AddComponentParameter(17, "PropertyInfo", property);
                        builder.AddComponentParameter(18, "Depth", Depth);
                        builder.AddComponentParameter(19, "IsAction", IsAction);
                        builder.AddComponentParameter(20, "UrlSegments", UrlSegments);
                        builder.CloseComponent();
                    }
                }

                builder.CloseElement();
            }
        }
        #endregion Rendering

        #region Private Methods

        /// <summary>
        /// Returns whether anything should be drawn and, as a side effect, calls ComponentHasLink
        /// with true on a match. It never calls it with false, so a flag the parent has raised is
        /// not lowered here. ComponentHasLink must be set whenever a match is possible, because it
        /// is invoked without a null check.
        /// </summary>
        private bool ShouldRenderComponent()
        {

            bool check = false;
            if (IsBaseEditModel)
            {
                // The search term test comes first, so an empty term short-circuits and the
                // service is never called.
                check = !string.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(BaseEditModel, SearchViewModel, SearchTerm, SearchClass);

            }
            else
            {
                // A null ObjectModel counts as no match and does not reach the service.
                check = !string.IsNullOrEmpty(SearchTerm) && ObjectModel != null && uiSearchService.CheckModel(ObjectModel, SearchViewModel, SearchTerm, SearchClass);
            }
            if (check)
            {
                ComponentHasLink.Invoke(check);
            }
            return check;
        }
        #endregion Private Methods
    }
}
