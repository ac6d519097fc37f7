/*
 * Renders a button that navigates to a base entity editor route. The route is built from the
 * solution ID, the entity name, an optional property and an optional section name. Without an
 * entity nothing is rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp
{
    /// <summary>
    /// A small button that opens a base entity property in the base entity editor, with the given
    /// section (e.g. "Label", "Input") open.
    /// </summary>
    public class BaseEntityNavigatorButton : PelvevanSolutionComponentBase
    {
        [Inject] private NavigationManager navigationManager { get; set; } = null!;

        [Parameter] public BaseEntityEditModel BaseEntityEditModel { get; set; }

        [Parameter] public Pelvevan.Models.EditModel.Property BaseProperty { get; set; }

        [Parameter] public string EditTabAccordionName { get; set; }

        private string Href
        {
            get
            {
                // Null or empty parts are dropped instead of leaving empty segments. For example,
                // solution "s1", entity "Order", property "Total" and section "Label" give
                // /Editor/s1/BaseEntity/Order/Properties/Total/Label. Each part is escaped, so a
                // name containing a slash or a space stays one segment.
                var segments = new List<string> { "Editor", Solution?.Configuration?.ID, "BaseEntity", BaseEntityEditModel?.Name };
                if (BaseProperty != null) segments.AddRange(new[] { "Properties", BaseProperty.BaseEntityPropertyName });
                if (!string.IsNullOrEmpty(EditTabAccordionName)) segments.Add(EditTabAccordionName);
                return "/" + string.Join("/", segments.Where(x => !string.IsNullOrEmpty(x)).Select(Uri.EscapeDataString));
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (BaseEntityEditModel == null) return;
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "btn btn-sm btn-outline-primary");
            builder.AddAttribute(3, "title", $"Open {BaseEntityEditModel.Name}{(BaseProperty == null ? "" : "." + BaseProperty.BaseEntityPropertyName)}");
            // Href is read when the button is clicked, so the route uses the parameter values
            // current at that moment.
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create(this, () => navigationManager.NavigateTo(Href)));
            builder.AddMarkupContent(5, "<i class=\"fas fa-external-link-alt\"></i>");
            builder.CloseElement();
        }
    }
}
