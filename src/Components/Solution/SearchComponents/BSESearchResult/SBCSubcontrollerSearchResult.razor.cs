/*
 * Renders the sub-controller matches of one business controller in the search results. It renders
 * nothing when the term is empty, the controller is null or none of its sub-controllers match.
 * When shown, it emits a bold link built from the solution ID and UrlSegments. For every
 * sub-controller it then emits a generic result and a where-constraints result, both addressed by
 * UrlSegments plus that sub-controller's Id. Both children forward their link flag through
 * ComponentHasLink; this component never calls it directly.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Services.EditorServices;
using Microsoft.AspNetCore.Components.Rendering;
#pragma warning disable 1591

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.BSESearchResult
{
    public class SBCSubcontrollerSearchResult : global::PelvevanSolutionComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // ShouldRenderComponent runs before any frame opens and has no side effect, so a
            // hidden result reports nothing to the parent.
            if (!ShouldRenderComponent())
            {
                return;
            }

            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "search-property " + (IsVisible ? "d-flex" : "d-none"));

            __builder.OpenElement(2, "div");
            __builder.OpenComponent<MatchResultLink>(3);
            __builder.AddComponentParameter(4, "IsBold", true);
            __builder.AddComponentParameter(5, "Href", GenerateLink());
            __builder.AddComponentParameter(6, "Text", SearchTitleText);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(7, "\n        ");

            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "search-group");
            // Once one sub-controller matches, all of them are rendered, each as a generic result
            // followed by its where-constraints result.
            foreach (var subC in SBC.SubControllers)
            {
                __builder.OpenComponent<GenericL1SearchResultComponent>(10);
                // For segments [C] and a sub-controller Id S1 this yields [C, S1]; a separate
                // array is built for each of the two children.
                __builder.AddComponentParameter(11, "UrlSegments", UrlSegments.Concat(new[] { subC.Id }).ToArray());
                __builder.AddComponentParameter(12, "BaseEditModel", subC);
                __builder.AddComponentParameter(13, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
                __builder.AddComponentParameter(14, "Depth", Depth);
                __builder.CloseComponent();
                __builder.AddMarkupContent(15, "\n                ");

                __builder.OpenComponent<WhereConstraintsSearchResult>(16);
                __builder.AddComponentParameter(17, "BaseEditModel", subC);
                __builder.AddComponentParameter(18, "Constraints", subC.WhereConstraints);
                __builder.AddComponentParameter(19, "Depth", Depth);
                __builder.AddComponentParameter(20, "Title", "Where Constraint:");
                __builder.AddComponentParameter(21, "ComponentHasLink", new Action<bool>(val => ComponentHasLink.Invoke(val)));
                __builder.AddComponentParameter(22, "UrlSegments", UrlSegments.Concat(new[] { subC.Id }).ToArray());
                __builder.CloseComponent();
            }
            __builder.CloseElement();

            __builder.CloseElement();
        }

        [Inject]
        private IUISearchService uiSearchService { get; set; }

        [Inject]
        private ISearchEditService searchService { get; set; }

        [Parameter]
        public string SearchTitleText { get; set; }

        [Parameter]
        public String[] UrlSegments { get; set; }

        /// <summary>
        /// Its SubControllers list drives both the visibility test and the rendered rows; a null
        /// value hides the component.
        /// </summary>
        [Parameter]
        public BusinessControllerEditModel SBC { get; set; }

        /// <summary>
        /// Every child forwards its link flag through this callback, so it must be set whenever the
        /// component renders.
        /// </summary>
        [Parameter]
        public Action<bool> ComponentHasLink { get; set; }

        /// <summary>
        /// Cascaded under the name SearchTerm; a null or empty value hides the component without
        /// calling the service.
        /// </summary>
        [CascadingParameter(Name = "SearchTerm")]
        public string SearchTerm { get; set; }

        [CascadingParameter(Name = "SearchViewModel")]
        public SearchViewModel SearchViewModel { get; set; }

        [Parameter]
        public bool IsVisible { get; set; } = false;

        [Parameter]
        public int Depth { get; set; } = 0;

        /// <summary>
        /// Joins /Editor/, the solution ID and each segment with slashes; for ID text 42 and [C] it
        /// gives /Editor/42/C.
        /// </summary>
        private string GenerateLink()
        {
            string link = "";
            link += "/Editor/" + Solution.Configuration.ID.ToString();

            foreach (var ent in UrlSegments)
            {
                link += "/" + ent;
            }

            return link;
        }

        /// <summary>
        /// Returns true at the first sub-controller that CheckModel accepts. A null or empty term,
        /// a null SBC, a null or empty SubControllers list, or no match all give false.
        /// </summary>
        private bool ShouldRenderComponent()
        {
            if(string.IsNullOrEmpty(SearchTerm) == false)
            {
                if(SBC != null)
                {
                    if(SBC.SubControllers != null && SBC.SubControllers.Count > 0)
                    {
                        foreach (var subC in SBC.SubControllers)
                        {
                            var isVisible = uiSearchService.CheckModel(subC, SearchViewModel, SearchTerm, true);

                            if (isVisible)
                            {
                                return true;
                            }
                        }
                    }
                }
                
            }

            return false;
        }
    }
}
