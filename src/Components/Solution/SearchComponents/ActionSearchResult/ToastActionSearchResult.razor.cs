/*
 * Renders one search hit for a toast action, and renders it only when the action is non-null, the
 * cascaded search term is non-empty and the search service's CheckModel matches it. A match
 * produces a bold link into the graph editor, followed by a group of three child results. The
 * generic and parameter results receive the action as an IBaseEditModel, and the navigation result
 * receives its Navigation value. Each child is given a wrapper around ComponentHasLink, so its
 * matches reach the same parent callback as this component's own match.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using System;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult
{
    public class ToastActionSearchResult : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Filled by dependency injection before the first render; it is used on every render to
        /// decide whether anything is drawn.
        /// </summary>
        [Inject]
        private Pelvevan.Blazor.Editor.Services.IUISearchService uiSearchService { get; set; } = null;

        [Parameter]
        public ToastAction ToastAction { get; set; }
        [Parameter]
        public string[] UrlSegments { get; set; }
        [Parameter]
        public String SearchTitleText { get; set; }
        /// <summary>
        /// Receives true when this toast action matches. Children may report through it too, via
        /// the wrappers passed down below.
        /// </summary>
        [Parameter]
        public Action<bool> ComponentHasLink { get; set; }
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
            // An early return produces no markup at all, whereas IsVisible only toggles between
            // the d-flex and d-none classes and leaves the element in place.
            if (!ShouldRenderComponent())
                return;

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
            builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
            // The explicit IBaseEditModel cast decides the static type of the value the child
            // receives under the BaseEditModel name.
            builder.AddComponentParameter(12, "BaseEditModel", (IBaseEditModel)ToastAction);
            builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
            builder.AddComponentParameter(14, "Depth", Depth);
            builder.AddComponentParameter(15, "IsAction", true);
            builder.CloseComponent();

            builder.AddMarkupContent(16, "\n            ");

            builder.OpenComponent<PelvevanParameterSearchResult>(17);
            builder.AddComponentParameter(18, "BaseEditModel", (IBaseEditModel)ToastAction);
            builder.AddComponentParameter(19, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
            builder.AddComponentParameter(20, "UrlSegments", UrlSegments);
            builder.AddComponentParameter(21, "IsAction", true);
            builder.AddComponentParameter(22, "Depth", Depth);
            builder.CloseComponent();

            builder.AddMarkupContent(23, "\n                ");

            // The navigation result is always rendered, even when ToastAction.Navigation is null;
            // unlike the other two children, it also gets IsVisible.
            builder.OpenComponent<NavigationSearchResult>(24);
            builder.AddComponentParameter(25, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
            builder.AddComponentParameter(26, "Depth", Depth);
            builder.AddComponentParameter(27, "IsAction", true);
            builder.AddComponentParameter(28, "IsVisible", IsVisible);
            // Read during rendering, so it requires ToastAction to be non-null, which
            // ShouldRenderComponent has already ensured.
            builder.AddComponentParameter(29, "NavigationUrl", ToastAction.Navigation);
            builder.AddComponentParameter(30, "UrlSegments", UrlSegments);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        private Boolean ShouldRenderComponent()
        {
            // CheckModel runs only when a non-empty term is present, and a positive result is
            // reported upward before the method returns true.
            if (ToastAction != null)
            {
                bool check = !String.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(ToastAction, SearchViewModel, SearchTerm, true);
                if (check)
                    ComponentHasLink(check);
                return check;
            }
            return false;
        }

        private String GenerateLink()
        {
            // With configuration ID 12 and segments ["toast"], the loop yields
            // "/grapheditor/12/toast"; each segment is appended unescaped, with one leading slash.
            String link = "";
            link += "/grapheditor/" + Solution.Configuration.ID;
            foreach (string seg in UrlSegments)
                link += "/" + seg;
            return link;
        }


    }
}
