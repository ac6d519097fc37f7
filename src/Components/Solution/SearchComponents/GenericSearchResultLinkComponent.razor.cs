/*
 * Renders a single property of a model as a search hit: the property name, an arrow and a link
 * into the editor. It is shown only when the property holds a string that matches the search. The
 * value is read by reflection from BaseEditModel or ObjectModel, depending on IsBaseEditModel. The
 * link target is built from UrlSegments under either the editor root or the graph editor root. In
 * a functional search only the property named in the search model is shown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;
using System.Reflection;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents
{
    public class GenericSearchResultLinkComponent : PelvevanSolutionComponentBase
    {
        #region Private Property Injections
        [Inject]
        private IUISearchService uiSearchService { get; set; } = default!;

        [Inject]
        private NavigationManager navManager { get; set; } = default!;

        [Inject]
        private IPelvevanJsHandler jsHandler { get; set; } = default!;

        [Inject]
        private IEditorAppState editorState { get; set; } = default!;

        [Inject]
        private ISearchEditService searchService { get; set; } = default!;
        #endregion Private Property Injections

        #region Parameters
        [Parameter]
        public bool IsAction { get; set; } = false;

        [Parameter]
        public bool IsBaseEditModel { get; set; }

        [Parameter]
        public object ObjectModel { get; set; } = default!;

        [Parameter]
        public int Depth { get; set; }

        [Parameter]
        public PropertyInfo PropertyInfo { get; set; } = default!;

        [Parameter]
        public IBaseEditModel BaseEditModel { get; set; } = default!;

        [Parameter]
        public string[] UrlSegments { get; set; } = default!;
        #endregion Parameters

        #region Cascading Parameters

        [CascadingParameter(Name = "SearchTerm")]
        public string SearchTerm { get; set; } = default!;


        [CascadingParameter(Name = "SearchViewModel")]
        public SearchViewModel SearchViewModel { get; set; } = default!;
        #endregion Cascading Parameters

        #region Rendering
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Only string-typed properties can match, so any other property renders nothing.
            if (PropertyInfo.PropertyType != typeof(string))
            {
                return;
            }

            // IsBaseEditModel must agree with the model that was supplied; reading an instance
            // property from the other, null model throws inside reflection.
            var value = IsBaseEditModel ? PropertyInfo.GetValue(BaseEditModel) : PropertyInfo.GetValue(ObjectModel);
            // A null value renders nothing, and the functional-field filter is applied only after
            // the service finds the value.
            if (value != null && uiSearchService.DoesValueExist(value.ToString(), SearchViewModel, SearchTerm) && ShowValue())
            {
                var text = value.ToString();
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "style", "padding-left:10px;");
                builder.AddContent(2, PropertyInfo.Name);
                builder.AddMarkupContent(3, " <span>&#8594;</span> ");
                builder.OpenComponent<MatchResultLink>(4);
                builder.AddComponentParameter(5, "IsBold", uiSearchService.IsBold(text, SearchViewModel, SearchTerm));
                builder.AddComponentParameter(6, "Href", GenerateLink());
                builder.AddComponentParameter(7, "Text", text);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
        #endregion Rendering

        #region Private Methods


        /// <summary>
        /// Generates the navigation link based on the provided URL segments.
        /// </summary>
        /// <returns>The navigation link based on the given URL segments and additional segments.</returns>
        private string GenerateLink()
        {
            var link = "";
            // IsAction picks the graph editor root, otherwise the editor root; segments are then
            // appended in order, so BusinessEntities, Customer, Properties gives
            // /Editor/{ID}/BusinessEntities/Customer/Properties. UrlSegments must not be null.
            if (IsAction)
            {
                link += $"/grapheditor/{Solution.Configuration.ID}";
            }
            else
            {
                link += $"/Editor/{Solution.Configuration.ID}";
            }
            foreach (var urlSegment in UrlSegments)
            {
                link += $"/{urlSegment}";
            }

            return link;
        }

        /// <summary>
        /// True for every property in a normal search; in a functional search it is true only for
        /// the property whose name equals FunctionalSearchFieldName exactly, case included.
        /// </summary>
        private bool ShowValue()
        {
            if (SearchViewModel.IsFunctional)
            {
                return SearchViewModel.FunctionalSearchFieldName == PropertyInfo.Name;
            }
            else return true;
        }
        #endregion Private Methods
    }
}
