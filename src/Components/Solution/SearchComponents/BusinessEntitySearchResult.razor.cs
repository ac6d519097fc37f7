/*
 * Renders one business entity as a search hit: a link to the entity's editor page, a collapse
 * toggle, and a block of three child result sections for attributes and composition, properties
 * and security, each given its own URL path under the entity. The entity model is cascaded to the
 * children under the name BSE. Each child also gets the depth and the visibility as parameters.
 * The children report matches through callbacks that set showToggle, which decides whether the
 * toggle icon shows. isVisible, flipped by clicking that icon, hides the child block with a CSS
 * class instead of dropping it from the tree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.BSESearchResult;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents
{
    public class BusinessEntitySearchResult : PelvevanSolutionComponentBase
    {
        #region Private Property Injections
        [Inject]
        private IEditorAppState editorState { get; set; } = default!;

        [Inject]
        private IUISearchService uiSearchService { get; set; } = default!;

        [Inject]
        private ISearchEditService searchService { get; set; } = default!;
        #endregion Private Property Injections

        #region Parameters
        [Parameter]
        public BusinessEntityEditModel BusinessEntityEditModel { get; set; } = default!;

        #endregion Parameters

        #region Cascading Parameters
        [CascadingParameter(Name = "SearchTerm")]
        public string SearchTerm { get; set; } = default!;

        [CascadingParameter(Name = "SearchViewModel")]
        public SearchViewModel SearchViewModel { get; set; } = default!;
        #endregion Cascading Parameters

        #region Private Properties
        /// <summary>
        /// Expanded state of the child block; it starts true so results show open, and only the
        /// icon click changes it.
        /// </summary>
        private bool isVisible = true;

        /// <summary>
        /// Set by the child sections' callbacks; until one passes true the toggle keeps its space
        /// but stays invisible. A value set by a child during its own render is seen the next time
        /// this component renders.
        /// </summary>
        private bool showToggle = false;

        /// <summary>
        /// Indent level for the child sections; it is set to 0 and then to 1 before the child
        /// fragment reads the field, so the children receive 1.
        /// </summary>
        private int depth;
        #endregion Private Properties

        #region Rendering
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "search-result");
            depth = 0;

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex ");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "style", "cursor: pointer;");
            builder.AddAttribute(6, "class", $"m-0 p-0 mr-1 {(showToggle ? "visible" : "invisible")}");
            // The callback is created with this component as receiver, so the click is routed
            // through this component.
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => isVisible = !isVisible));
            builder.OpenElement(8, "i");
            builder.AddAttribute(9, "class", $"far {(isVisible ? "fa-minus-square" : "fa-plus-square")}");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<MatchResultLink>(10);
            builder.AddComponentParameter(11, "Text", BusinessEntityEditModel.Name);
            // Only the name is passed, so the link points at the entity root, e.g.
            // /Editor/{ID}/BusinessEntities/Customer; a null or empty name gives an empty href.
            builder.AddComponentParameter(12, "Href", GetBEELink(BusinessEntityEditModel.Name, "", "", ""));
            builder.AddComponentParameter(13, "IsBold", uiSearchService.IsBold(BusinessEntityEditModel.Name, SearchViewModel, SearchTerm));
            builder.CloseComponent();

            builder.CloseElement();
            depth = 1;

            builder.OpenElement(14, "div");
            // Collapsing only adds d-none, so the child sections still render and still run their
            // match checks while hidden.
            builder.AddAttribute(15, "class", $"search-property {(isVisible ? "" : "d-none")}");

            builder.OpenComponent<CascadingValue<BusinessEntityEditModel>>(16);
            builder.AddComponentParameter(17, "Name", "BSE");
            builder.AddComponentParameter(18, "Value", BusinessEntityEditModel);
            builder.AddComponentParameter(19, "ChildContent", new RenderFragment(childBuilder =>
            {
                childBuilder.OpenComponent<BSEAttributeSearchResult>(20);
                // All three sections write the same showToggle field, so the last value passed by
                // any of them wins.
                childBuilder.AddComponentParameter(21, "ComponentHasLink", new Action<bool>(val => showToggle = val));
                childBuilder.AddComponentParameter(22, "Depth", depth);
                childBuilder.AddComponentParameter(23, "IsVisible", isVisible);
                childBuilder.AddComponentParameter(24, "SearchTitleText", "Attributes & Composition:");
                // The name falls back to an empty string so the segment array never holds null;
                // for Customer the segments are BusinessEntities, Customer,
                // Attributes&Composition.
                childBuilder.AddComponentParameter(25, "UrlSegments", new string[] { "BusinessEntities", BusinessEntityEditModel.Name ?? "", "Attributes&Composition" });
                childBuilder.CloseComponent();

                childBuilder.OpenComponent<BSEPropertiesSearchResult>(26);
                childBuilder.AddComponentParameter(27, "BSEHasProperty", new Action<bool>(val => showToggle = val));
                childBuilder.AddComponentParameter(28, "Depth", depth);
                childBuilder.AddComponentParameter(29, "IsVisible", isVisible);
                childBuilder.AddComponentParameter(30, "SearchTitleText", "Properties:");
                childBuilder.AddComponentParameter(31, "UrlSegments", new string[] { "BusinessEntities", BusinessEntityEditModel.Name ?? "", "Properties" });
                childBuilder.CloseComponent();

                childBuilder.OpenComponent<BSESecuritySearchResult>(32);
                childBuilder.AddComponentParameter(33, "Depth", depth);
                childBuilder.AddComponentParameter(34, "IsVisible", isVisible);
                childBuilder.AddComponentParameter(35, "SearchTitleText", "Security:");
                childBuilder.AddComponentParameter(36, "BSEHasSecurity", new Action<bool>(val => showToggle = val));
                childBuilder.AddComponentParameter(37, "UrlSegments", new string[] { "BusinessEntities", BusinessEntityEditModel.Name ?? "", "Security" });
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }
        #endregion Rendering

        #region Helper Methods
        /// <summary>
        /// Builds the path one level at a time, adding each level only when the level before it was
        /// added; e.g. Customer, Properties, Id gives
        /// /Editor/{ID}/BusinessEntities/Customer/Properties/Id, and an empty name returns an empty
        /// string whatever the other arguments are.
        /// </summary>
        private string GetBEELink(string name, string accordionName = "", string propertyName = "", string accordionNameLV2 = "")
        {
            string beeLink = "";

            if (!string.IsNullOrEmpty(name))
            {
                beeLink += $"/Editor/{Solution.Configuration.ID}/BusinessEntities/{name}";

                if (!string.IsNullOrEmpty(accordionName))
                {
                    beeLink += $"/{accordionName}";

                    if (!string.IsNullOrEmpty(propertyName))
                    {
                        beeLink += $"/{propertyName}";
                        if (!string.IsNullOrEmpty(accordionNameLV2))
                        {
                            beeLink += $"/{accordionNameLV2}";
                        }
                    }

                }
            }

            return beeLink;
        }
        #endregion Helper Methods
    }
}
