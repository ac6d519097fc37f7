/*
 * Renders one search hit for a text-variable set action, and renders nothing unless the item is
 * non-null, the cascaded search term is non-empty and the injected search service's CheckModel
 * reports a match. When it matches, it draws a bold MatchResultLink to the graph editor, then a
 * search-group of child result components. The generic and parameter results always appear, and
 * the operator list appears only when there are operators. Each child gets the same item, URL
 * segments and depth, plus a callback that forwards to ComponentHasLink, so a match anywhere below
 * is reported to the parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using System;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult
{
    public class TextVariableSearchResult : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Set by dependency injection before rendering; the null initializer only holds until
        /// then, and ShouldRenderComponent calls it on every render.
        /// </summary>
        [Inject]
        private Pelvevan.Blazor.Editor.Services.IUISearchService uiSearchService { get; set; } = null;

        [Parameter]
        public SetTextVariableItem SetTextVariableItem { get; set; }
        [Parameter]
        public string[] UrlSegments { get; set; }
        [Parameter]
        public String SearchTitleText { get; set; }
        /// <summary>
        /// Callback into the parent. This component only ever passes true to it, while the wrappers
        /// given to children forward whatever value they report.
        /// </summary>
        [Parameter]
        public Action<bool> ComponentHasLink { get; set; }
        /// <summary>
        /// Both values are matched by name against cascading values from an ancestor; a null or
        /// empty SearchTerm hides this whole result.
        /// </summary>
        [CascadingParameter(Name = "SearchTerm")]
        public String SearchTerm { get; set; }
        [CascadingParameter(Name = "SearchViewModel")]
        public SearchViewModel SearchViewModel { get; set; }
        [Parameter]
        public Boolean IsVisible { get; set; }
        [Parameter]
        public Int32 Depth { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before any OpenElement leaves an empty tree, so a non-matching item takes
            // no space; IsVisible, by contrast, keeps the markup and only switches the CSS class
            // between d-flex and d-none.
            if (!ShouldRenderComponent())
                return;

            // Sequence numbers are fixed literals tied to their source position so the renderer
            // can diff frames between renders; keep them constant and increasing when editing.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "search-property " + (IsVisible ? "d-flex" : "d-none"));

            builder.OpenElement(2, "div");
            builder.OpenComponent<MatchResultLink>(3);
            builder.AddComponentParameter(4, "IsBold", true);
            builder.AddComponentParameter(5, "Href", GenerateLink());
            builder.AddComponentParameter(6, "Text", SearchTitleText);
            builder.CloseComponent();
            builder.CloseElement();

            builder.AddMarkupContent(7, "\n        ");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "search-group");

            builder.OpenComponent<GenericL1SearchResultComponent>(10);
            // The lambda reads ComponentHasLink when it is called, not when it is built, so the
            // child always reports to the parent's current callback.
            builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
            builder.AddComponentParameter(12, "IsBaseEditModel", false);
            builder.AddComponentParameter(13, "ObjectModel", (object)SetTextVariableItem);
            builder.AddComponentParameter(14, "UrlSegments", UrlSegments);
            builder.AddComponentParameter(15, "IsAction", true);
            builder.AddComponentParameter(16, "Depth", Depth);
            builder.CloseComponent();

            builder.AddMarkupContent(17, "\n            ");

            builder.OpenComponent<PelvevanParameterSearchResult>(18);
            builder.AddComponentParameter(19, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
            builder.AddComponentParameter(20, "IsBaseEditModel", false);
            builder.AddComponentParameter(21, "ObjectModel", (object)SetTextVariableItem);
            builder.AddComponentParameter(22, "UrlSegments", UrlSegments);
            builder.AddComponentParameter(23, "IsAction", true);
            builder.AddComponentParameter(24, "Depth", Depth);
            builder.CloseComponent();

            // A null or empty operator list skips this block, while sequence numbers 25 to 31 stay
            // reserved for it so diffing still lines up.
            if (SetTextVariableItem.Operators != null && SetTextVariableItem.Operators.Count > 0)
            {
                builder.OpenComponent<SetVariableOperatorListSearchResult>(25);
                builder.AddComponentParameter(26, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
                builder.AddComponentParameter(27, "SetTextVariableOperators", SetTextVariableItem.Operators);
                builder.AddComponentParameter(28, "SearchTitleText", "Operators:");
                builder.AddComponentParameter(29, "IsVisible", IsVisible);
                builder.AddComponentParameter(30, "UrlSegments", UrlSegments);
                builder.AddComponentParameter(31, "Depth", Depth);
                builder.CloseComponent();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        private Boolean ShouldRenderComponent()
        {
            // The && short-circuits, so CheckModel is never called when SearchTerm is null or
            // empty. A match is pushed to the parent as a side effect of every render that
            // matches.
            if (SetTextVariableItem != null)
            {
                bool check = !String.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(SetTextVariableItem, SearchViewModel, SearchTerm, true);
                if (check)
                    ComponentHasLink(check);
                return check;
            }
            return false;
        }

        private String GenerateLink()
        {
            // Example: configuration ID 7 and UrlSegments ["actions", "3"] give
            // "/grapheditor/7/actions/3", and an empty array gives "/grapheditor/7"; UrlSegments
            // must not be null, because foreach over a null array throws.
            String link = "";
            link += "/grapheditor/" + Solution.Configuration.ID;
            foreach (string seg in UrlSegments)
                link += "/" + seg;
            return link;
        }


    }
}
