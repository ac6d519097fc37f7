/*
 * Renders one search hit for an update-entity action, and renders it only when the action is
 * non-null, the cascaded search term is non-empty and the search service's CheckModel confirms a
 * match. The output is a bold link into the graph editor, followed by a group with an action base
 * result, an optional parameter result when TargetIdentifier is set, and the action's
 * UpdateParameters listed under "Update Parameters:". Every child reports through a wrapper around
 * ComponentHasLink. The parameter-list wrapper also stores its value in hasParameter, so later
 * renders pass that value back to the same child.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using System;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.ActionSearchResult
{
    public class UpdateEntityActionSearchResult : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Injected by the framework before rendering; the null default is replaced then.
        /// </summary>
        [Inject]
        private Pelvevan.Blazor.Editor.Services.IUISearchService uiSearchService { get; set; } = null;

        [Parameter]
        public UpdateEntityAction UpdateEntityAction { get; set; }
        [Parameter]
        public string[] UrlSegments { get; set; }
        [Parameter]
        public String SearchTitleText { get; set; }
        /// <summary>
        /// Called with true when this action matches; the child wrappers forward their own values
        /// through it as well.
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
            // No matching result means an empty render tree, not a hidden element.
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
            // Cast to IAction so the base-action child receives the shared action contract rather
            // than the concrete type.
            builder.AddComponentParameter(12, "Action", (IAction)UpdateEntityAction);
            builder.AddComponentParameter(13, "UrlSegments", UrlSegments);
            builder.AddComponentParameter(14, "Depth", Depth);
            builder.CloseComponent();

            // A null TargetIdentifier omits this child entirely; its sequence numbers stay
            // reserved, so the renderer can still diff the frames that follow.
            if (UpdateEntityAction.TargetIdentifier != null)
            {
                builder.OpenComponent<PelvevanParameterSearchResult>(15);
                builder.AddComponentParameter(16, "BaseEditModel", (IBaseEditModel)UpdateEntityAction);
                builder.AddComponentParameter(17, "ComponentHasLink", new Action<bool>(val => ComponentHasLink(val)));
                builder.AddComponentParameter(18, "UrlSegments", UrlSegments);
                builder.AddComponentParameter(19, "IsAction", true);
                builder.AddComponentParameter(20, "Depth", Depth);
                builder.CloseComponent();
            }

            builder.OpenComponent<PelvevanParametersSearchResult>(21);
            // Forwards to the parent first, then keeps the reported value in hasParameter for the
            // next render.
            builder.AddComponentParameter(22, "ComponentHasLink", new Action<bool>(val =>
            {
                ComponentHasLink(val);
                hasParameter = val;
            }));
            builder.AddComponentParameter(23, "Depth", Depth);
            // The field's current value is captured here. For example, if the child reports true
            // during this render, it still receives false now and true on the next render.
            builder.AddComponentParameter(24, "HasParameter", hasParameter);
            builder.AddComponentParameter(25, "IsAction", true);
            builder.AddComponentParameter(26, "Parameters", UpdateEntityAction.UpdateParameters);
            builder.AddComponentParameter(27, "SearchTitleText", "Update Parameters:");
            builder.AddComponentParameter(28, "UrlSegments", UrlSegments);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        private Boolean ShouldRenderComponent()
        {
            if (UpdateEntityAction != null)
            {
                // SearchTerm is tested before CheckModel is called, and a match is announced to
                // the parent before the method returns.
                bool check = !String.IsNullOrEmpty(SearchTerm) && uiSearchService.CheckModel(UpdateEntityAction, SearchViewModel, SearchTerm, true);
                if (check)
                    ComponentHasLink(check);
                return check;
            }
            return false;
        }

        private String GenerateLink()
        {
            // With ID 9 and segments ["entities", "5"], the link becomes
            // "/grapheditor/9/entities/5"; an empty array leaves just "/grapheditor/9".
            String link = "";
            link += "/grapheditor/" + Solution.Configuration.ID;
            foreach (string seg in UrlSegments)
                link += "/" + seg;
            return link;
        }

        /// <summary>
        /// Defaults to false, is changed only by the parameter-list callback, and lasts for the
        /// lifetime of this component instance.
        /// </summary>
        private bool hasParameter = false;

    }
}
