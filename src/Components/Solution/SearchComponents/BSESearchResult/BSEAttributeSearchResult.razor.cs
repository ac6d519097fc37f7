/*
 * Shows the matches in a business entity's own attributes and in those of each of its base entity
 * compositions. Each one goes through a GenericL1SearchResultComponent inside one wrapper div.
 * Compositions are titled "Composition {Name}:" and sit one Depth deeper. Every child's callback
 * goes through Report, so a match anywhere is passed up to the parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.BSESearchResult
{
    /// <summary>
    /// The matching attributes of a business entity (the cascaded "BSE") and of its base entity
    /// compositions in the search results.
    /// </summary>
    public class BSEAttributeSearchResult : PelvevanSolutionComponentBase
    {
        [CascadingParameter(Name = "BSE")] public BusinessEntityEditModel BusinessEntityEditModel { get; set; }

        [Parameter] public Action<bool> ComponentHasLink { get; set; }

        [Parameter] public int Depth { get; set; }

        [Parameter] public bool IsVisible { get; set; } = true;

        [Parameter] public string SearchTitleText { get; set; }

        [Parameter] public string[] UrlSegments { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Without a cascaded entity nothing is rendered, not even the wrapper div.
            if (BusinessEntityEditModel == null) return;
            builder.OpenElement(0, "div");
            // When IsVisible is false the children are not removed from the tree. They stay
            // rendered and are hidden by the "d-none" class.
            builder.AddAttribute(1, "class", "search-group " + (IsVisible ? "" : "d-none"));
            builder.OpenComponent<GenericL1SearchResultComponent>(2);
            builder.AddComponentParameter(3, "BaseEditModel", BusinessEntityEditModel);
            builder.AddComponentParameter(4, "SearchTitleText", SearchTitleText);
            builder.AddComponentParameter(5, "UrlSegments", UrlSegments);
            builder.AddComponentParameter(6, "Depth", Depth);
            builder.AddComponentParameter(7, "ComponentHasLink", new Action<bool>(Report));
            builder.CloseComponent();
            // A null BaseEntity collection is treated as empty, so only the entity's own
            // attributes are shown.
            foreach (var baseEntity in BusinessEntityEditModel.BaseEntity ?? new System.Collections.ObjectModel.ObservableCollection<BaseEntity>())
            {
                builder.OpenComponent<GenericL1SearchResultComponent>(8);
                builder.AddComponentParameter(9, "BaseEditModel", baseEntity);
                builder.AddComponentParameter(10, "SearchTitleText", $"Composition {baseEntity.Name}:");
                builder.AddComponentParameter(11, "UrlSegments", UrlSegments);
                builder.AddComponentParameter(12, "Depth", Depth + 1);
                builder.AddComponentParameter(13, "ComponentHasLink", new Action<bool>(Report));
                // Keying on the base entity instance lets Blazor match each child component to the
                // same composition when the collection changes, instead of matching by position.
                builder.SetKey(baseEntity);
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Only positive results are forwarded, and a false never resets the parent, so a single
        /// matching child is enough for the parent to show its link.
        /// </summary>
        private void Report(bool found)
        {
            if (found) ComponentHasLink?.Invoke(true);
        }
    }
}
