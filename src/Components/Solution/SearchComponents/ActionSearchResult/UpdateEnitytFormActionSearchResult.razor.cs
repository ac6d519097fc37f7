/*
 * Renders one search hit for an update-entity-form action, and renders nothing unless the action
 * exists, the cascaded term is non-empty and the search service's CheckModel matches. The match
 * shows a bold link into the graph editor, then a search-group. That group holds an action base
 * result, a parameter result shown only when TargetIdentifier is set, and a list of the action's
 * UpdateParameters under the title "UpdateForm Parameters:". Child callbacks forward to
 * ComponentHasLink, and the parameter-list callback also records its last reported value in
 * hasParameter, which is fed back into that child.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using System;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult
{
    public class UpdateEnitytFormActionSearchResult : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Supplied by dependency injection; ShouldRenderComponent depends on it before any markup
        /// is built.
        /// </summary>
        [Inject]
        private Pelvevan.Blazor.Editor.Services.IUISearchService uiSearchService { get; set; } = null;

        [Parameter]
        public UpdateEntityFormAction UpdateEntityFormAction { get; set; }
        [Parameter]
        public string[] UrlSegments { get; set; }
        [Parameter]
        public String SearchTitleText { get; set; }
        /// <summary>
        /// Invoked with true on this action's own match and, through wrappers, with whatever value
        /// each child reports.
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
            // Skipping the whole tree here means the parent shows nothing for this action unless
            // it matches the current search.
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

            builder.OpenComponent<ActionBaseModelSerachResult>(10);
            builder.AddComponentParameter(11, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
            // The action is handed over as IAction under the parameter name Action.
            builder.AddComponentParameter(12, "Action", (IAction)UpdateEntityFormAction);
            builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
            builder.AddComponentParameter(14, "Depth", Depth);
            builder.CloseComponent();

            // When TargetIdentifier is null, the single-parameter result is left out, but its
            // sequence numbers 15 to 20 stay reserved.
            if (UpdateEntityFormAction.TargetIdentifier != null)
            {
                builder.OpenComponent<PelvevanParameterSearchResult>(15);
                builder.AddComponentParameter(16, "BaseEditModel", (IBaseEditModel)UpdateEntityFormAction);
                builder.AddComponentParameter(17, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
                builder.AddComponentParameter(18, "UrlSegments", UrlSegments);
                builder.AddComponentParameter(19, "IsAction", true);
                builder.AddComponentParameter(20, "Depth", Depth);
                builder.CloseComponent();
            }

            builder.OpenComponent<PelvevanParametersSearchResult>(21);
            // Besides forwarding to the parent, this wrapper stores the child's reported value in
            // hasParameter.
            builder.AddComponentParameter(22, "ComponentHasLink", new Action<bool>(val =>
            {
                ComponentHasLink(val);
                hasParameter = val;
            }));
            builder.AddComponentParameter(23, "Depth", Depth);
            // The value passed is whatever hasParameter holds at the moment of this render. A
            // value the child reports later through the wrapper reaches it only on a following
            // render.
            builder.AddComponentParameter(24, "HasParameter", hasParameter);
            builder.AddComponentParameter(25, "IsAction", true);
            builder.AddComponentParameter(26, "Parameters", UpdateEntityFormAction.UpdateParameters);
            builder.AddComponentParameter(27, "SearchTitleText", "UpdateForm Parameters:");
            builder.AddComponentParameter(28, "UrlSegments", UrlSegments);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        private Boolean ShouldRenderComponent()
        {
            if (UpdateEntityFormAction != null)
            {
                // The short-circuit keeps CheckModel from running on an empty term; a true result
                // is also pushed to the parent right away.
                bool check = !String.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(UpdateEntityFormAction, SearchViewModel, SearchTerm, true);
                if (check)
                    ComponentHasLink(check);
                return check;
            }
            return false;
        }

        private String GenerateLink()
        {
            // For ID 4 and segments ["forms", "update"], the result is
            // "/grapheditor/4/forms/update"; a null UrlSegments array would throw in the foreach.
            String link = "";
            link += "/grapheditor/" + Solution.Configuration.ID;
            foreach (string seg in UrlSegments)
                link += "/" + seg;
            return link;
        }

        /// <summary>
        /// Starts false, is set only by the parameter-list callback, and persists across renders of
        /// this component instance.
        /// </summary>
        private bool hasParameter = false;

    }
}
