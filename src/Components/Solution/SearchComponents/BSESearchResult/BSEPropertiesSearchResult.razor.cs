/*
 * Shows the matching properties of every base entity of the cascaded business entity. Each
 * property renders one result and, when set, one for its Label and one for its Input, one Depth
 * deeper. Each result's link extends UrlSegments with the property name. Any match from any of
 * these children calls BSEHasProperty(true).
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.SearchComponents.BSESearchResult
{
    /// <summary>
    /// The matching properties of a business entity (the cascaded "BSE") in the search results:
    /// each property with its label and input, linked to the property. A match is reported
    /// through BSEHasProperty.
    /// </summary>
    public class BSEPropertiesSearchResult : PelvevanSolutionComponentBase
    {
        [CascadingParameter(Name = "BSE")] public BusinessEntityEditModel BusinessEntityEditModel { get; set; }

        [Parameter] public Action<bool> BSEHasProperty { get; set; }

        [Parameter] public int Depth { get; set; }

        [Parameter] public bool IsVisible { get; set; } = true;

        [Parameter] public string SearchTitleText { get; set; }

        [Parameter] public string[] UrlSegments { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // No entity, or a null BaseEntity collection, renders nothing.
            if (BusinessEntityEditModel?.BaseEntity == null) return;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "search-group " + (IsVisible ? "" : "d-none"));
            // Base entities with a null Property list are skipped, and all the remaining property
            // lists are flattened into one sequence.
            foreach (var property in BusinessEntityEditModel.BaseEntity.Where(x => x?.Property != null).SelectMany(x => x.Property))
            {
                // A null UrlSegments counts as empty. For example, ["BusinessEntities","Order"]
                // and property "Name" give [..., "Order", "Name"], and its label gets [...,
                // "Name", "Label"].
                var segments = (UrlSegments ?? Array.Empty<string>()).Concat(new[] { property.BaseEntityPropertyName ?? "" }).ToArray();
                // Render always uses sequence numbers 0 to 5, so each property's up to three
                // components need their own region.
                builder.OpenRegion(2);
                // For example, a title of "Property:" and a property named "Name" give "Property:
                // Name".
                Render(builder, property, $"{SearchTitleText} {property.BaseEntityPropertyName}", segments, Depth);
                if (property.Label != null) Render(builder, property.Label, "Label:", segments.Concat(new[] { "Label" }).ToArray(), Depth + 1);
                if (property.Input != null) Render(builder, property.Input, "Input:", segments.Concat(new[] { "Input" }).ToArray(), Depth + 1);
                builder.CloseRegion();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Adds one child result for a property, label or input. Its callback forwards only
        /// positive matches to BSEHasProperty.
        /// </summary>
        private void Render(RenderTreeBuilder builder, Pelvevan.Models.EditModel.IBaseEditModel model, string title, string[] segments, int depth)
        {
            builder.OpenComponent<GenericL1SearchResultComponent>(0);
            builder.AddComponentParameter(1, "BaseEditModel", model);
            builder.AddComponentParameter(2, "SearchTitleText", title);
            builder.AddComponentParameter(3, "UrlSegments", segments);
            builder.AddComponentParameter(4, "Depth", depth);
            builder.AddComponentParameter(5, "ComponentHasLink", new Action<bool>(found => { if (found) BSEHasProperty?.Invoke(true); }));
            builder.CloseComponent();
        }
    }
}
