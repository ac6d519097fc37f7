/*
 * Renders one base entity as a collapsible group of table rows that shows, for each property whose
 * name matches Filter, whether its label is bound to a lookup. The header row shows the entity
 * name and toggles the collapsed flag; while collapsed, no property rows are emitted. A property
 * counts as assigned only when its Label exists and its ControlType is exactly "LookUpLabel".
 * Assigned rows show the lookup name and a Decouple button, and all other rows show an Assign
 * button. Both buttons only raise OnDecouple or OnAssign with the property and leave the model
 * change to the parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Lookup;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Lookups.AssigneComponents
{
    public partial class AssignLabel : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// False shows the property rows. Only the header row click flips it.
        /// </summary>
        private bool collapsed = false;

        /// <summary>
        /// Its Name decides which assigned rows are highlighted as belonging to the lookup being
        /// edited.
        /// </summary>
        [Parameter] public LookUpEditModel Lookup { get; set; }
        [Parameter] public BaseEntityEditModel BaseEntityEditModel { get; set; }
        [Parameter] public EventCallback<Property> OnDecouple { get; set; }
        [Parameter] public EventCallback<Property> OnAssign { get; set; }
        [Parameter] public string Filter { get; set; }

        /// <summary>
        /// Every property row reuses sequence numbers 15 to 44, so rows are diffed by position.
        /// Unlike AssignInput, properties with no Label still get a row and are shown as
        /// unassigned.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (BaseEntityEditModel == null)
                return;

            builder.OpenElement(0, "tr");
            builder.AddAttribute(1, "class", "bg-gray-light");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => collapsed = !collapsed));
            builder.AddAttribute(3, "style", "cursor: pointer;");
            builder.AddMarkupContent(4, "<td width=\"3%\"></td>\n        ");
            builder.OpenElement(5, "td");
            builder.AddAttribute(6, "width", "20%");
            builder.AddContent(7, BaseEntityEditModel.Name);
            builder.CloseElement();
            builder.AddMarkupContent(8, "\n        <td width=\"20%\"></td>\n        ");
            builder.OpenElement(9, "td");
            builder.AddAttribute(10, "width", "50px");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "d-flex justify-content-end");
            builder.OpenElement(13, "i");
            builder.AddAttribute(14, "class", "fas fa-xs mr-2 " + (collapsed ? "fa-chevron-down" : "fa-chevron-up"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            if (collapsed)
                return;

            // An empty Filter keeps all properties. Filter "id" keeps both "Id" and "ParentID"
            // because both sides are lowercased.
            foreach (var prop in BaseEntityEditModel.Properties.Property.Where(x => x.BaseEntityPropertyName.ToLower().Contains(Filter.ToLower())))
            {
                // The comparison is exact and case-sensitive: a Label whose ControlType is
                // "LookupLabel" or any other value counts as unassigned, even if it has a
                // LookupName. The null check comes first, so properties without a label are never
                // dereferenced.
                bool isAssigned = prop.Label != null && prop.Label.ControlType == "LookUpLabel";

                builder.OpenElement(15, "tr");

                builder.OpenElement(16, "td");
                builder.OpenComponent<BaseEntityNavigatorButton>(17);
                builder.AddAttribute(18, "BaseEntityEditModel", BaseEntityEditModel);
                builder.AddAttribute(19, "BaseProperty", prop);
                builder.AddAttribute(20, "EditTabAccordionName", "Label");
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(21, "\n                ");

                builder.OpenElement(22, "td");
                builder.AddContent(23, prop.BaseEntityPropertyName);
                builder.CloseElement();
                builder.AddMarkupContent(24, "\n                ");

                builder.OpenElement(25, "td");
                if (isAssigned)
                {
                    builder.OpenElement(26, "span");
                    // Bold primary text only when the label points at the lookup being edited.
                    // Labels assigned to another lookup stay plain italic.
                    builder.AddAttribute(27, "class", "font-italic ml-4 " + (prop.Label.LookupName == Lookup.Name ? "font-weight-bold text-primary" : ""));
                    builder.AddAttribute(28, "title", "Assigned lookup name");
                    builder.AddMarkupContent(29, "\n                            Assigned\n                            ");
                    builder.AddMarkupContent(30, "<span>&#8594;</span>\n                            (");
                    builder.AddContent(31, prop.Label.LookupName);
                    builder.AddMarkupContent(32, ")\n                        ");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(33, "\n                ");

                builder.OpenElement(34, "td");
                if (isAssigned)
                {
                    builder.OpenElement(35, "button");
                    builder.AddAttribute(36, "type", "button");
                    builder.AddAttribute(37, "class", "btn btn-outline-dark");
                    // Decouple raises OnDecouple with the property. The row switches to Assign
                    // only after the parent changes the Label and this component renders again.
                    builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDecouple.InvokeAsync(prop)));
                    builder.AddContent(39, "Decouple");
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(40, "button");
                    builder.AddAttribute(41, "type", "button");
                    builder.AddAttribute(42, "class", "btn btn-primary");
                    // Shown for every property not counted as assigned, including those whose
                    // Label is null.
                    builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnAssign.InvokeAsync(prop)));
                    builder.AddContent(44, "Assign");
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.CloseElement();
            }
        }
    }
}
