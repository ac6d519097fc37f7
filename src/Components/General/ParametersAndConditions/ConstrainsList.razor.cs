/*
 * Renders a card for editing a list of constraints, building the render tree by hand. The card has
 * a header with the title, an add button and an optional delete button. Below it is a table with
 * one editing row and one validation row per constraint, or a spinner while Constratins is null.
 * Each row binds Syncfusion dropdowns and project selectors straight to fields of its
 * ConstraintEditModel, so edits change the caller's model in place. The DoubleSideCompare,
 * DataSource and HasProperty flags pick both the header cells and the row cells, so the two must
 * change together. Choosing a property fills in the row's data type from SourceBSE, which in turn
 * changes the operator list.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models.ViewModels;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Spinner;

namespace Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions
{
    /// <summary>
    /// Parameters come from the parent, and the constraint list inside Constratins is changed
    /// directly by this component's add, remove and binding handlers.
    /// </summary>
    public class ConstraintsListComponent : PelvevanSolutionComponentBase
    {
        #region Parameters
        [Parameter]
        public string Title { get; set; }
        [Parameter]
        public ConstraintsEditModel Constratins { get; set; }
        [Parameter]
        public BusinessEntityEditModel SourceBSE { get; set; }
        [Parameter]
        public BusinessEntityEditModel TargetBse { get; set; }
        [Parameter]
        public bool DoubleSideCompare { get; set; } = false;
        [Parameter]
        public List<string> DataSource { get; set; }
        [Parameter]
        public bool IsDeletable { get; set; } = false;
        [Parameter]
        public List<PelvevanComboBoxModel> DataTypeList { get; set; }
        [Parameter]
        public bool HasProperty { get; set; } = true;
        [Parameter]
        public EventCallback OnConstraintDelete { get; set; }
        #endregion

        #region Fields
        /// <summary>
        /// Static, so one list is shared by every instance in the process and is filled by
        /// whichever instance initializes first.
        /// </summary>
        private static List<PelvevanComboBoxModel> searchOperators;
        #endregion

        #region Dependency injection
        [Inject] private IBaseEntityEditService baseService { get; set; } = null;
        [Inject] private IEditorService ES { get; set; } = null;
        [Inject] private IBusinessEntityEditService beService { get; set; } = null;
        #endregion

        #region Rendering
        /// <summary>
        /// Each helper numbers its frames from 0 and is wrapped in its own region, so its sequence
        /// numbers cannot clash with the caller's and the renderer can diff each part separately.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card card-box-shadow");

            builder.OpenRegion(2);
            RenderCardHeader(builder);
            builder.CloseRegion();

            if (Constratins != null)
            {
                builder.OpenRegion(3);
                RenderConstraintsTable(builder);
                builder.CloseRegion();
            }
            else
            {
                builder.OpenRegion(4);
                RenderLoading(builder);
                builder.CloseRegion();
            }

            builder.CloseElement();
        }

        private void RenderCardHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card-header");

            builder.OpenComponent<TooltipComponent>(2);
            builder.AddComponentParameter(3, "Text", "Enable for those with matched values. (no constraints → disable)");
            // The tooltip wraps the title span, so hovering the title shows the explanation text.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(5, "span");
                content.AddContent(6, Title);
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenElement(7, "button");
            builder.AddAttribute(8, "class", "btn btn-sm");
            builder.AddAttribute(9, "type", "button");
            // AddNewConstraint presets the new row's PropertyParameter, unlike the header-cell add
            // button, which adds a bare model.
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewConstraint));
            builder.AddAttribute(11, "title", "Add new constraint");
            builder.AddMarkupContent(12, "<i class=\"fas fa-plus text-success\"></i>");
            builder.CloseElement();

            if (IsDeletable)
            {
                // IsDeleteEnable returns true only for a missing or empty list, so a list that
                // still holds constraints gets the greyed button.
                if (IsDeleteEnable())
                {
                    builder.OpenElement(13, "button");
                    builder.AddAttribute(14, "class", "btn btn-sm ms-auto");
                    builder.AddAttribute(15, "type", "button");
                    builder.AddAttribute(16, "title", "Delete");
                    builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnConstraintDelete.InvokeAsync()));
                    builder.AddMarkupContent(18, "<i class=\"fas fa-trash text-danger\"></i>");
                    builder.CloseElement();
                }
                else
                {
                    // Static markup with no click handler, so pressing this greyed button does
                    // nothing.
                    builder.AddMarkupContent(19, "<button class=\"btn btn-sm ms-auto\" type=\"button\" title=\"One or more constaints exist\"><i class=\"fas fa-trash text-secondary\"></i></button>");
                }
            }

            builder.CloseElement();
        }

        private void RenderConstraintsTable(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card-body");

            builder.OpenElement(2, "table");
            builder.AddAttribute(3, "class", "table table-sm table-valign-center");
            builder.AddAttribute(4, "style", "table-layout:fixed");

            builder.OpenElement(5, "thead");
            builder.OpenElement(6, "tr");
            builder.OpenRegion(7);
            RenderHeaderCells(builder);
            builder.CloseRegion();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(8, "tbody");
            // Every iteration opens a region with the same sequence number, so the fixed numbers
            // inside RenderConstraintRows can repeat for each constraint.
            foreach (var constraint in Constratins.Constraint)
            {
                builder.OpenRegion(9);
                RenderConstraintRows(builder, constraint);
                builder.CloseRegion();
            }
            builder.CloseElement();

            builder.AddMarkupContent(10, "<tfoot><tr><td></td><td></td><td colspan=\"2\"></td><td></td><td></td></tr></tfoot>");

            builder.CloseElement();
            builder.CloseElement();
        }

        private void RenderHeaderCells(RenderTreeBuilder builder)
        {
            // Three layouts, each matched by the same branch in RenderConstraintRows. With a
            // property column the widths are 20+15+15+25+20+5 = 100%, and without one they are
            // 15+25+30+20+10 = 100%.
            if (DoubleSideCompare)
            {
                if (DataSource != null && DataSource.Count > 0)
                {
                    builder.AddMarkupContent(0, "<th width=\"25%\">Filed Name</th>");
                }
                else if (HasProperty)
                {
                    builder.AddMarkupContent(1, "<th width=\"35%\" colspan=\"2\">Property Name</th>");
                }
                // These cells are emitted in both double-side cases, whichever left-hand column
                // was chosen.
                builder.AddMarkupContent(2, "<th width=\"10%\" class=\"th-sm\">Operator</th>");
                builder.AddMarkupContent(3, "<th width=\"15%\" align=\"right\" class=\"th-sm\">Value Type</th>");
                builder.AddMarkupContent(4, "<th width=\"20%\" class=\"th-sm\">Value</th>");
                builder.AddMarkupContent(5, "<th width=\"15%\" class=\"th-sm\">Data Type</th>");
                builder.OpenRegion(6);
                RenderHeaderAddButton(builder, "5%");
                builder.CloseRegion();
            }
            else if (HasProperty)
            {
                builder.AddMarkupContent(7, "<th width=\"20%\">Property Name</th>");
                builder.AddMarkupContent(8, "<th width=\"15%\" class=\"th-sm\">Operator</th>");
                builder.AddMarkupContent(9, "<th width=\"15%\" align=\"right\" class=\"th-sm\">Type</th>");
                builder.AddMarkupContent(10, "<th width=\"25%\" class=\"th-sm\">Value</th>");
                builder.AddMarkupContent(11, "<th width=\"20%\" class=\"th-sm\">Data Type</th>");
                builder.OpenRegion(12);
                RenderHeaderAddButton(builder, "5%");
                builder.CloseRegion();
            }
            else
            {
                builder.AddMarkupContent(13, "<th width=\"15%\" class=\"th-sm\">Operator</th>");
                builder.AddMarkupContent(14, "<th width=\"25%\" align=\"right\" class=\"th-sm\">Type</th>");
                builder.AddMarkupContent(15, "<th width=\"30%\" class=\"th-sm\">Value</th>");
                builder.AddMarkupContent(16, "<th width=\"20%\" class=\"th-sm\">Data Type</th>");
                builder.OpenRegion(17);
                RenderHeaderAddButton(builder, "10%");
                builder.CloseRegion();
            }
        }

        private void RenderHeaderAddButton(RenderTreeBuilder builder, string width)
        {
            builder.OpenElement(0, "th");
            builder.AddAttribute(1, "width", width);
            builder.AddAttribute(2, "class", "th-sm");
            builder.OpenElement(3, "button");
            builder.AddAttribute(4, "class", "btn btn-sm");
            builder.AddAttribute(5, "type", "button");
            // The button adds a ConstraintEditModel with default fields, and the click event makes
            // the table re-render with the new row.
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Constratins.Constraint.Add(new ConstraintEditModel())));
            builder.AddAttribute(7, "title", "Add new constraint");
            builder.AddMarkupContent(8, "<i class=\"fas fa-plus text-success\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits two rows per constraint: an editing row built from the same flags as
        /// RenderHeaderCells, then a row for the validation message on PropertyName.
        /// </summary>
        private void RenderConstraintRows(RenderTreeBuilder builder, ConstraintEditModel constraint)
        {
            builder.OpenElement(0, "tr");

            if (DoubleSideCompare)
            {
                // Custom values are allowed, so a name typed by the user is stored in
                // PropertyParameter.Value even when it is not in DataSource.
                if (DataSource != null && DataSource.Count > 0)
                {
                    builder.OpenComponent<SfComboBox<string, string>>(1);
                    builder.AddComponentParameter(2, "DataSource", (IEnumerable<string>)DataSource);
                    builder.AddComponentParameter(3, "Autofill", true);
                    builder.AddComponentParameter(4, "AllowFiltering", true);
                    builder.AddComponentParameter(5, "FilterType", FilterType.Contains);
                    builder.AddComponentParameter(6, "AllowCustom", true);
                    builder.AddComponentParameter(7, "ShowClearButton", true);
                    builder.AddComponentParameter(8, "Value", constraint.PropertyParameter.Value);
                    builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => constraint.PropertyParameter.Value = value));
                    // ValueExpression tells the combo box which model field it edits, for form
                    // validation.
                    builder.AddComponentParameter(10, "ValueExpression", (Expression<Func<string>>)(() => constraint.PropertyParameter.Value));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<ParameterValueSelector>(11);
                    builder.AddComponentParameter(12, "Parameter", constraint.PropertyParameter);
                    builder.AddComponentParameter(13, "BusinessEntityEditModel", TargetBse);
                    builder.CloseComponent();
                }
            }
            else if (HasProperty)
            {
                builder.OpenElement(14, "td");
                builder.OpenComponent<BusinessEntityPropertyDropDown>(15);
                builder.AddComponentParameter(16, "BusinessEntity", SourceBSE);
                // UpdateDataType reads constraint.PropertyName, so it picks up the chosen property
                // only after the ValueChanged action below has stored it.
                builder.AddComponentParameter(17, "ValueHasChanged", EventCallback.Factory.Create<PelvevanComboBoxModel>(this, () => UpdateDataType(constraint)));
                builder.AddComponentParameter(18, "Value", constraint.PropertyName);
                builder.AddComponentParameter(19, "ValueChanged", new Action<string>(value => constraint.PropertyName = value));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(20, "td");
            builder.OpenComponent<SfDropDownList<string, PelvevanComboBoxModel>>(21);
            // The operator choices depend on the row's DataType, so they are fetched again on each
            // render and follow a change of data type.
            builder.AddComponentParameter(22, "DataSource", (IEnumerable<PelvevanComboBoxModel>)ES.GetSearchOperators(constraint.DataType));
            builder.AddComponentParameter(23, "Value", constraint.Operator);
            builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => constraint.Operator = value));
            builder.AddComponentParameter(25, "ValueExpression", (Expression<Func<string>>)(() => constraint.Operator));
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(settings =>
            {
                settings.OpenComponent<DropDownListFieldSettings>(27);
                settings.AddComponentParameter(28, "Value", "Value");
                settings.AddComponentParameter(29, "Text", "Text");
                settings.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // Any operator whose value contains "Null" (case-sensitive) takes no operand. Three
            // empty cells then stand in for the value-type, value and data-type columns, and the
            // value and data-type editors are not rendered.
            if (constraint.Operator.Contains("Null"))
            {
                builder.AddMarkupContent(30, "<td></td><td></td><td></td>");
            }
            else
            {
                builder.OpenComponent<ParameterValueSelector>(31);
                builder.AddComponentParameter(32, "BusinessEntityEditModel", SourceBSE);
                // The operand is edited through PropertyValueParameter, and its choices are
                // resolved against SourceBSE.
                builder.AddComponentParameter(33, "Parameter", constraint.PropertyValueParameter);
                builder.CloseComponent();

                builder.OpenElement(34, "td");
                builder.OpenComponent<DatatypeDropDownlist>(35);
                builder.AddComponentParameter(36, "DataTypeList", DataTypeList);
                // ValueChanged stores the new type on the constraint, and OnDataTypeChange makes
                // the component re-render so the operator list is rebuilt for that type.
                builder.AddComponentParameter(37, "OnDataTypeChange", EventCallback.Factory.Create<string>(this, DataTypeChanged));
                builder.AddComponentParameter(38, "Value", constraint.DataType);
                builder.AddComponentParameter(39, "ValueChanged", new Action<string>(value => constraint.DataType = value));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(40, "td");
            builder.OpenElement(41, "button");
            builder.AddAttribute(42, "type", "button");
            builder.AddAttribute(43, "class", "btn btn-sm");
            builder.AddAttribute(44, "title", "Delete this constraint");
            // Removes this constraint object from the bound collection, and the event makes the
            // table re-render without the row.
            builder.AddAttribute(45, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Constratins.Constraint.Remove(constraint)));
            builder.AddMarkupContent(46, "<i class=\"fas fa-trash-alt text-danger\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(47, "tr");
            // The validation row shows only while PropertyName is null or empty; after a property
            // is chosen it is hidden with d-none.
            builder.AddAttribute(48, "class", string.IsNullOrEmpty(constraint.PropertyName) ? "" : "d-none");
            builder.OpenElement(49, "td");
            builder.AddAttribute(50, "style", "border-color: white !important;");
            builder.AddAttribute(51, "class", "text-nowrap");
            builder.AddAttribute(52, "width", "24%");
            builder.OpenComponent<ValidationMessage<string>>(53);
            // ValidationMessage finds its messages through a cascading EditContext, so this
            // component has to sit inside a form that supplies one.
            builder.AddComponentParameter(54, "For", (Expression<Func<string>>)(() => constraint.PropertyName));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(55, "<td style=\"border-color: white !important;\"></td><td colspan=\"2\" style=\"border-color: white !important;\"></td><td style=\"border-color: white !important;\"></td><td style=\"border-color: white !important;\"></td>");
            builder.CloseElement();
        }

        /// <summary>
        /// Shown in place of the table while Constratins is null; the spinner is always visible
        /// here.
        /// </summary>
        private void RenderLoading(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card-body");
            builder.AddAttribute(2, "style", "height: 100px;");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "position-relative text-nowrap");
            builder.OpenComponent<SfSpinner>(5);
            builder.AddComponentParameter(6, "Label", "Loading properties...");
            builder.AddComponentParameter(7, "Visible", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
        #endregion

        #region private Methods
        /// <summary>
        /// Only the first instance to initialize calls the service, because later instances find
        /// the static list already set.
        /// </summary>
        protected override void OnInitialized()
        {
            if (searchOperators == null)
                searchOperators = ES.GetExtendedSearchOperators();
        }
        /// <summary>
        /// Removes the given constraint from the bound collection, the same step the row delete
        /// button performs inline.
        /// </summary>
        private void Remove(ConstraintEditModel cons)
        {
            Constratins.Constraint.Remove(cons);
        }
        /// <summary>
        /// Looks the chosen property up on SourceBSE by name. If it is found, the row's DataType is
        /// replaced with the mapped type; if not, DataType keeps its old value. The re-render then
        /// refreshes the operator list either way.
        /// </summary>
        private void UpdateDataType(ConstraintEditModel cons)
        {
            var Prop = SourceBSE.GetBaseProperty(cons.PropertyName);
            if (Prop != null)
            {
                cons.DataType = GetDataType(Prop);
            }

            StateHasChanged();
        }
        /// <summary>
        /// Maps the property's data type to the name the data-type dropdown uses. Only "bool"
        /// changes, to "boolean"; the other eight listed names map to themselves. Any other value,
        /// such as "decimal", yields an empty string.
        /// </summary>
        private string GetDataType(Pelvevan.Models.EditModel.Property prop)
        {
            switch (prop.DataType)
            {
                case "oledbimage":
                    return "oledbimage";

                case "bool":
                    return "boolean";

                case "string":
                    return "string";

                case "date":
                    return "date";

                case "time":
                    return "time";

                case "datetime":
                    return "datetime";

                case "int":
                    return "int";

                case "float":
                    return "float";
                case "guid":
                    return "guid";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Only requests a re-render, so the operator list is fetched again with the row's new
        /// DataType.
        /// </summary>
        private void DataTypeChanged(string dataType)
        {
            StateHasChanged();
        }

        /// <summary>
        /// With a property column, the new constraint's parameter is marked as a property
        /// reference; otherwise it keeps the parameter's default type.
        /// </summary>
        private void AddNewConstraint()
        {
            if (HasProperty)
            {
                Constratins.Constraint.Add(new ConstraintEditModel() { PropertyParameter = new Pelvevan.Models.PelvevanModels.PelvevanParameter() { ParameterType = Pelvevan.Models.PelvevanModels.PelvevanParameterType.Property } });
            }
            else
            {
                Constratins.Constraint.Add(new ConstraintEditModel() { PropertyParameter = new Pelvevan.Models.PelvevanModels.PelvevanParameter() });
            }
        }

        /// <summary>
        /// Returns false when the list holds at least one constraint; a null Constratins, null list
        /// or empty list all give true.
        /// </summary>
        private bool IsDeleteEnable()
        {
            if (Constratins?.Constraint != null && Constratins.Constraint.Count > 0)
            {
                return false;
            }
            else
                return true;
        }
        #endregion
    }
}
