/*
 * Renders the search match for one property's label inside a business entity's search results, or
 * nothing when neither the label nor its navigation matches the cascaded search term and view
 * model. The match test in PropHasLabel runs first in BuildRenderTree and, as a side effect,
 * reports a hit to the parent through the PropertyHasLabel callback. When it passes, the component
 * emits a bold link built from the solution ID and UrlSegments. It then emits a group holding the
 * label's own result and its navigation result, plus a nested barcode result when the barcode
 * settings match. Each child gets a callback that forwards its own link report to
 * PropertyHasLabel.
 */
using System;
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Components.Solution.SearchComponents;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.Navigation;
using Pelvevan.Services.EditorServices;
using Microsoft.AspNetCore.Components.Rendering;
#pragma warning disable 1591

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.BSESearchResult
{
    public class BSEPropertyLabelSearchResult : global::PelvevanSolutionComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // PropHasLabel runs before any frame is opened, so an unmatched property adds no
            // elements at all. It also invokes PropertyHasLabel, so that callback must be set, and
            // Property and its Label must be non-null because both are dereferenced on the way.
            if (!PropHasLabel(Property))
            {
                return;
            }

            // The literal sequence numbers identify each frame to Blazor's diffing and must stay
            // constant per source position, so any added frame needs its own unused number.
            __builder.OpenElement(0, "div");
            // Once the match passes, the wrapper is always emitted; IsVisible only switches
            // between the d-flex and d-none classes, so the children below are still built and can
            // still report matches while hidden.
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

            __builder.OpenComponent<GenericL1SearchResultComponent>(10);
            // Each child receives a wrapper that forwards its link flag to PropertyHasLabel, so a
            // match found anywhere under the label reaches the same parent callback.
            __builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(val => PropertyHasLabel.Invoke(val)));
            __builder.AddComponentParameter(12, "BaseEditModel", Property.Label);
            __builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
            __builder.AddComponentParameter(14, "Depth", Depth);
            __builder.CloseComponent();
            __builder.AddMarkupContent(15, "\n            ");

            __builder.OpenComponent<NavigationSearchResult>(16);
            __builder.AddComponentParameter(17, "ComponentHasLink", new Action<bool>(val => PropertyHasLabel.Invoke(val)));
            __builder.AddComponentParameter(18, "Depth", Depth);
            __builder.AddComponentParameter(19, "IsVisible", IsVisible);
            __builder.AddComponentParameter(20, "NavigationUrl", Property.Label.Navigate);
            __builder.AddComponentParameter(21, "UrlSegments", UrlSegments);
            __builder.CloseComponent();

            // The barcode block appears only when the label has a Navigate value and its barcode
            // settings match; see LabelHasBarcodeSetting.
            if (LabelHasBarcodeSetting(Property))
            {
                __builder.OpenElement(22, "div");
                __builder.AddAttribute(23, "style", "margin-left:10px;margin-top:.5rem;");
                __builder.OpenComponent<GenericL1SearchResultComponent>(24);
                __builder.AddComponentParameter(25, "ComponentHasLink", new Action<bool>(val => PropertyHasLabel.Invoke(val)));
                __builder.AddComponentParameter(26, "BaseEditModel", Property.Label.BarcodeSettings);
                __builder.AddComponentParameter(27, "UrlSegments", UrlSegments);
                __builder.AddComponentParameter(28, "Depth", Depth);
                __builder.AddComponentParameter(29, "SearchTitleText", "Barcode Settings:");
                __builder.CloseComponent();
                __builder.CloseElement();
            }

            // Closes the search-group div and then the outer wrapper; the open and close calls
            // must stay balanced or the render tree is malformed.
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Supplies CheckModel, the match test that every predicate in this class relies on.
        /// </summary>
        [Inject]
        private IUISearchService uiSearchService { get; set; }

        [Inject]
        private ISearchEditService searchService { get; set; }

        [Parameter]
        public Property Property { get; set; }

        /// <summary>
        /// Cascaded by an ancestor under the name SearchTerm; together with SearchViewModel it is
        /// passed unchanged to every CheckModel call.
        /// </summary>
        [CascadingParameter(Name = "SearchTerm")]
        public string SearchTerm { get; set; }

        [CascadingParameter(Name = "SearchViewModel")]
        public SearchViewModel SearchViewModel { get; set; }

        [CascadingParameter(Name = "BSE")]
        public BusinessEntityEditModel BusinessEntityEditModel { get; set; }

        /// <summary>
        /// Must be supplied. PropHasLabel calls it during rendering, and each child forwards to it,
        /// so it may receive true several times in one render.
        /// </summary>
        [Parameter]
        public Action<bool> PropertyHasLabel { get; set; }

        [Parameter]
        public string SearchTitleText { get; set; }

        /// <summary>
        /// Path parts appended after the solution ID by GenerateLink and passed unchanged to the
        /// children; a null array makes the foreach in GenerateLink throw.
        /// </summary>
        [Parameter]
        public String[] UrlSegments { get; set; }

        [Parameter]
        public bool IsVisible { get; set; } = false;

        [Parameter]
        public int Depth { get; set; } = 0;

        /// <summary>
        /// Joins the editor root, the solution's configuration ID and each segment with slashes.
        /// For an ID whose text is 42 and segments [X, Y], the result is /Editor/42/X/Y; an empty
        /// array gives /Editor/42.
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
        /// Same join as above, but it inserts a fixed BusinessEntities segment after the ID and
        /// takes the segments as an argument. For example, ID 42 and [Z] give
        /// /Editor/42/BusinessEntities/Z.
        /// </summary>
        private string GenerateLink(String[] urlSegments)
        {
            string link = "";
            link += "/Editor/" + Solution.Configuration.ID.ToString() + "/BusinessEntities";

            foreach (var ent in urlSegments)
            {
                link += "/" + ent;
            }

            return link;
        }

        /// <summary>
        /// A navigation match short-circuits: the callback fires and true returns without testing
        /// the label itself. Otherwise the label is tested, and the callback fires only on a hit,
        /// never with false.
        /// </summary>
        private bool PropHasLabel(Property prop)
        {
            if (LabelHasNavigation(prop) == true)
            {
                PropertyHasLabel.Invoke(true);
                return true;
            }
            bool hasLabel = uiSearchService.CheckModel(prop.Label, SearchViewModel, SearchTerm, true);

            if (hasLabel)
            {
                PropertyHasLabel.Invoke(true);
            }

            return hasLabel;
        }


        /// <summary>
        /// Tests only the label's Navigate object against the cascaded term and view model.
        /// </summary>
        private bool LabelHasNavigation(Property prop)
        {
            bool labelHasNav = uiSearchService.CheckModel(prop.Label.Navigate, SearchViewModel, SearchTerm, true);

            return labelHasNav;
        }

        private bool NavigationHasParameterList(Property Property)
        {
            if (Property.Label.Navigate != null)
            {

                foreach (var param in Property.Label.Navigate.Parameters.Parameters)
                {

                    bool hasParams = uiSearchService.CheckModel(param, SearchViewModel, SearchTerm, true);

                    return hasParams;
                }
            }
           
            return false;
        }
        
        private bool NavigationHasBusinessEntityParametersList(Property Property)
        {
            if (Property.Label.Navigate != null)
            {

                foreach (var param in Property.Label.Navigate.BusinessEntityParameters.Parameters)
                {
                    bool hasParams = uiSearchService.CheckModel(param, SearchViewModel, SearchTerm, true);

                    return hasParams;
                }
            }

            return false;
        }

        private bool NavigationHasPathParametersList(Property Property)
        {
            if (Property.Label.Navigate != null)
            {
                foreach (var param in Property.Label.Navigate.PathParameters.Parameters)
                {
                    bool hasParams = uiSearchService.CheckModel(param, SearchViewModel, SearchTerm, true);

                    return hasParams;
                }
            }

            return false;
        }

        /// <summary>
        /// Tests the navigation's controller parameter; returns false when the label has no
        /// navigation.
        /// </summary>
        private bool NavigationControllerParameter(Property Property)
        {
            if(Property.Label.Navigate != null)
            {
                return uiSearchService.CheckModel(Property.Label.Navigate.ControllerParameter, SearchViewModel, SearchTerm, true);
            }

            return false;
           
        } 
        
        /// <summary>
        /// Returns false when the label has no navigation; otherwise it reports whether the label's
        /// barcode settings match the search.
        /// </summary>
        private bool LabelHasBarcodeSetting(Property Property)
        {
            if(Property.Label.Navigate != null)
            {
                return uiSearchService.CheckModel(Property.Label.BarcodeSettings, SearchViewModel, SearchTerm, true);
            }

            return false;
           
        }
    }
}
