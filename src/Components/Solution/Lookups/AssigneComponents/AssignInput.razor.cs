/*
 * Renders one base entity as a collapsible group of table rows that shows which of its properties
 * have an input assigned to a lookup. The header row shows the entity name, and clicking it flips
 * the private collapsed flag; while collapsed, no property rows are emitted. Each property whose
 * name matches Filter and that has an Input gets a row with a navigator button, its name, the
 * lookup it is assigned to, and either an Assign button or a Disable button with a control-type
 * dropdown. The component itself changes only prop.Input.ControlType. Assigning and disabling are
 * handed to the parent through OnAssign and OnDisable, with the property as the argument.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Models.ViewModels;
using Syncfusion.Blazor.DropDowns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Lookups.AssigneComponents
{
    public partial class AssignInput : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// View state for this instance. False shows the property rows, and only the header click
        /// flips it, so the next render either emits the rows or stops after the header.
        /// </summary>
        private bool collapsed = false;
        /// <summary>
        /// Options for the control-type dropdown. Each Value is shown only when the property's
        /// current ControlType starts with "CSPelvevan", so every new option needs that prefix to be
        /// offered here.
        /// </summary>
        private List<PelvevanComboBoxModel> controlTypeList = new List<PelvevanComboBoxModel>()
        {
            new PelvevanComboBoxModel(){Value="CSPelvevanControllerInput", Text="BusinessController Browser"},
            new PelvevanComboBoxModel(){Value="CSPelvevanBrowserInput", Text="LookUp: Browser"},
            new PelvevanComboBoxModel(){Value="CSPelvevanDropDownList", Text="LookUp: DropDown List"},
            new PelvevanComboBoxModel(){Value="CSPelvevanCombobox", Text="LookUp: AutoComplete (max. 500 rows)"},
            new PelvevanComboBoxModel(){Value="CSPelvevanPanelInput", Text="LookUp: PanelInput"}
        };

        /// <summary>
        /// The lookup being edited. Its Name is compared with each property's LookupName to
        /// highlight properties assigned to this lookup rather than to another one.
        /// </summary>
        [Parameter] public LookUpEditModel Lookup { get; set; }
        [Parameter] public BaseEntityEditModel BaseEntityEditModel { get; set; }
        [Parameter] public EventCallback<Property> OnDisable { get; set; }
        [Parameter] public EventCallback<Property> OnAssign { get; set; }
        /// <summary>
        /// Substring matched case-insensitively against BaseEntityPropertyName. An empty string
        /// matches every property.
        /// </summary>
        [Parameter] public string Filter { get; set; }

        /// <summary>
        /// The markup is built by hand, so each sequence number belongs to a source position, not
        /// to an item. Every property row reuses 15 through 70, and because no key is set, Blazor
        /// diffs those rows by position.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no entity, neither the header nor any rows are rendered.
            if (BaseEntityEditModel == null)
                return;

            builder.OpenElement(0, "tr");
            builder.AddAttribute(1, "class", "bg-gray-light");
            // The handler is bound to this component as receiver, so the click is dispatched
            // through it and the flipped flag takes effect on the following render.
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
            // The expanded state shows chevron-up and the collapsed state shows chevron-down.
            builder.AddAttribute(14, "class", "fas fa-xs mr-2 " + (collapsed ? "fa-chevron-down" : "fa-chevron-up"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // When collapsed, only the header row is emitted.
            if (collapsed)
                return;

            // ToLower on both sides makes the match case-insensitive: Filter "cod" keeps
            // "CountryCode" ("countrycode" contains "cod") and drops "Name".
            foreach (var prop in BaseEntityEditModel.Properties.Property.Where(p => p.BaseEntityPropertyName.ToLower().Contains(Filter.ToLower())))
            {
                // Properties with no Input are left out entirely, even when they match the filter,
                // because every later cell reads prop.Input.
                if (prop.Input == null)
                    continue;

                builder.OpenElement(15, "tr");

                builder.OpenElement(16, "td");
                builder.AddAttribute(17, "width", "3%");
                builder.OpenComponent<BaseEntityNavigatorButton>(18);
                builder.AddAttribute(19, "BaseEntityEditModel", BaseEntityEditModel);
                builder.AddAttribute(20, "BaseProperty", prop);
                // "Input" is passed as EditTabAccordionName here, where AssignLabel passes "Label"
                // to the same navigator button.
                builder.AddAttribute(21, "EditTabAccordionName", "Input");
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(22, "\n                    ");

                builder.OpenElement(23, "td");
                builder.AddAttribute(24, "width", "20%");
                builder.OpenElement(25, "span");
                builder.AddAttribute(26, "class");
                builder.AddAttribute(27, "title", "BaseEntity property name");
                builder.AddContent(28, prop.BaseEntityPropertyName);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(29, "\n                    ");

                builder.OpenElement(30, "td");
                builder.AddAttribute(31, "width", "20%");
                // A non-empty LookupName is what counts as assigned. Null or empty leaves this
                // cell blank and turns the last cell into an Assign button.
                if (!string.IsNullOrEmpty(prop.Input.LookupName))
                {
                    builder.OpenElement(32, "span");
                    // Example: with Lookup.Name "Country", a property assigned to "Country" gets
                    // bold primary text, while one assigned to "Region" stays plain italic.
                    builder.AddAttribute(33, "class", "font-italic ml-4 " + (prop.Input.LookupName == Lookup.Name ? "font-weight-bold text-primary" : ""));
                    builder.AddAttribute(34, "title", "Assigned lookup name");
                    builder.AddMarkupContent(35, "\n                                Assigned\n                                ");
                    builder.AddMarkupContent(36, "<span>&#8594;</span>\n                                (");
                    builder.AddContent(37, prop.Input.LookupName);
                    builder.AddMarkupContent(38, ")\n                            ");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(39, "\n                    ");

                builder.OpenElement(40, "td");
                builder.AddAttribute(41, "width", "50px");
                if (!string.IsNullOrEmpty(prop.Input.LookupName))
                {
                    builder.OpenElement(42, "div");
                    builder.AddAttribute(43, "class", "d-flex");
                    builder.OpenElement(44, "button");
                    builder.AddAttribute(45, "class", "btn btn-outline-dark");
                    builder.AddAttribute(46, "type", "button");
                    // Disable only raises OnDisable with the property. Clearing the assignment is
                    // left to the parent, and this row turns into an Assign button only once
                    // LookupName is empty on a later render.
                    builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDisable.InvokeAsync(prop)));
                    builder.AddContent(48, "Disable");
                    builder.CloseElement();
                    builder.AddMarkupContent(49, "\n\n                                ");
                    builder.OpenElement(50, "div");
                    builder.AddAttribute(51, "style", "width:290px;");
                    builder.AddAttribute(52, "class", "ml-2");
                    // The dropdown appears only when the current ControlType begins with
                    // "CSPelvevan". Any other control type leaves the cell empty beside the Disable
                    // button.
                    if (!string.IsNullOrEmpty(prop.Input.ControlType) && prop.Input.ControlType.StartsWith("CSPelvevan"))
                    {
                        // Dropdown bound to prop.Input.ControlType that offers the fixed
                        // controlTypeList options.
                        builder.OpenComponent<SfDropDownList<string, PelvevanComboBoxModel>>(53);
                        builder.AddAttribute(54, "DataSource", (IEnumerable<PelvevanComboBoxModel>)controlTypeList);
                        builder.AddAttribute(55, "Value", prop.Input.ControlType);
                        // Selecting an option writes its Value straight into
                        // prop.Input.ControlType, and ValueExpression names that same member as
                        // the bound value.
                        builder.AddAttribute(56, "ValueChanged", EventCallback.Factory.Create<string>(this, value => prop.Input.ControlType = value));
                        builder.AddAttribute(57, "ValueExpression", (Expression<Func<string>>)(() => prop.Input.ControlType));
                        builder.AddAttribute(58, "ChildContent", (RenderFragment)(childBuilder =>
                        {
                            childBuilder.OpenComponent<DropDownListFieldSettings>(59);
                            // Maps the dropdown's display text and stored value onto
                            // PelvevanComboBoxModel.Text and Value, so ControlType receives
                            // strings such as "CSPelvevanCombobox".
                            childBuilder.AddAttribute(60, "Text", "Text");
                            childBuilder.AddAttribute(61, "Value", "Value");
                            childBuilder.CloseComponent();
                            childBuilder.AddMarkupContent(62, "\n                                            ");
                            childBuilder.OpenComponent<DropDownListEvents<string, PelvevanComboBoxModel>>(63);
                            // A change of selection also raises OnAssign with the property, so the
                            // parent can react to the new control type through the same callback
                            // as the Assign button.
                            childBuilder.AddAttribute(64, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<string, PelvevanComboBoxModel>>(this, () => OnAssign.InvokeAsync(prop)));
                            childBuilder.CloseComponent();
                        }));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    // Unassigned property: Assign raises OnAssign with the property and leaves the
                    // actual assignment to the parent.
                    builder.OpenElement(65, "button");
                    builder.AddAttribute(66, "class", "btn btn-primary mr-2");
                    builder.AddAttribute(67, "type", "button");
                    builder.AddAttribute(68, "style", "height: 28.6px;");
                    builder.AddAttribute(69, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnAssign.InvokeAsync(prop)));
                    builder.AddContent(70, "Assign");
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.CloseElement();
            }
        }
    }
}
