/*
 * Renders a card where the user edits the enable constraints of a cascaded copy action. Each
 * constraint row picks a property of the source business entity, an operator, a parameter value
 * and a data type. OnParametersSetAsync first resolves the source business entity from BeList
 * through UpdateBEList, then loads the matching base entity's properties into propList whenever
 * Source has changed. Until propList is set, a spinner is shown in place of the table. Choosing a
 * property looks it up in propList and sets that row's data type through GetDataType.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.DropDowns;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions;
using Pelvevan.Blazor.Editor.Components.General.Dropdowns;
using Pelvevan.Blazor.Editor.Components.General;
using Pelvevan.Models.ViewModels;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
using System.Collections.ObjectModel;
using Pelvevan.Models.EditModel;
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Forms;
using Syncfusion.Blazor.Spinner;
using Property = Pelvevan.Models.EditModel.Property;


namespace Pelvevan.Blazor.Editor.Components.Solution.CopyActions
{
    /// <summary>
    /// Builds its markup by hand in BuildRenderTree, and edits the cascaded CopyAction in place
    /// rather than working on a copy.
    /// </summary>
    public class EnableConstraintsComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Every add, delete and field change writes straight into this object's EnableConstraints.
        /// </summary>
        [CascadingParameter(Name = "CopyAction")]
        public CopyActionEditModel CopyAction { get; set; }

        /// <summary>
        /// UpdateBEList searches this list by Name, so it must be cascaded whenever a copy action
        /// with a new Source arrives.
        /// </summary>
        [CascadingParameter(Name = "BeList")]
        public List<BusinessEntityEditModel> BeList { get; set; }

        // Business entity of the copy action's source
        BusinessEntityEditModel sourceBeem;
        /// <summary>
        /// Static, so it is shared by every instance of the component; the first instance to
        /// initialize fills it from ES and later ones reuse it.
        /// </summary>
        static List<PelvevanComboBoxModel> searchOperators;

        /// <summary>
        /// The sequence numbers are constants so the renderer can match elements between renders.
        /// The same add button is emitted in the card header, the table head and the footer, and
        /// all three call AddNew.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.OpenComponent<TooltipComponent>(4);
            builder.AddAttribute(5, "Text", "Enable for those with matched values. (no constraints → disable)");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(header =>
            {
                header.AddMarkupContent(7, "<span>\n                Enable Constraints\n            </span>");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\n        ");
            builder.OpenElement(9, "button");
            builder.AddAttribute(10, "class", "btn btn-sm");
            builder.AddAttribute(11, "type", "button");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNew));
            builder.AddAttribute(13, "title", "Add new constraint");
            builder.AddMarkupContent(14, "<i class=\"fas fa-plus text-success\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            // propList stays null until LoadBaseEntityProperties finishes, so the spinner branch
            // covers the first load.
            if (propList != null)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "card-body");
                builder.OpenElement(17, "table");
                builder.AddAttribute(18, "class", "table table-sm table-valign-center");
                builder.AddAttribute(19, "style", "table-layout:fixed");
                builder.OpenElement(20, "thead");
                builder.OpenElement(21, "tr");
                builder.AddMarkupContent(22, "<th width=\"20%\" class=\"th-sm\">\n                            Property Name\n                        </th>\n                        ");
                builder.AddMarkupContent(23, "<th width=\"20%\" class=\"th-sm\">\n                            Operator\n                        </th>\n                        ");
                builder.AddMarkupContent(24, "<th width=\"15%\" align=\"right\" class=\"th-sm\">\n                            Type\n                        </th>\n                        ");
                builder.AddMarkupContent(25, "<th width=\"25%\" class=\"th-sm\">\n                            Value\n                        </th>\n                        ");
                builder.AddMarkupContent(26, "<th width=\"20%\" class=\"th-sm\">\n                            Data Type\n                        </th>\n                        ");
                builder.OpenElement(27, "th");
                builder.AddAttribute(28, "width", "1%");
                builder.AddAttribute(29, "class", "th-sm");
                builder.OpenElement(30, "button");
                builder.AddAttribute(31, "class", "btn btn-sm");
                builder.AddAttribute(32, "type", "button");
                builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNew));
                builder.AddAttribute(34, "title", "Add new constraint");
                builder.AddMarkupContent(35, "<i class=\"fas fa-plus text-success\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(36, "\n                ");
                builder.OpenElement(37, "tbody");
                // With no constraints, an empty tbody is rendered and only the add buttons remain.
                if (CopyAction != null && CopyAction.EnableConstraints != null && CopyAction.EnableConstraints.Constraint.Count() > 0)
                {
                    // Each constraint produces two rows: the editing row, and a validation row
                    // under it.
                    foreach (ConstraintEditModel constraint in CopyAction.EnableConstraints.Constraint)
                    {
                        builder.OpenElement(38, "tr");
                        builder.OpenElement(39, "td");
                        builder.OpenComponent<BusinessEntityPropertyDropDown>(40);
                        // The dropdown lists the properties of sourceBeem. ValueChanged stores the
                        // chosen name, and ValueHasChanged calls UpdateDataType so the data type
                        // follows the chosen property.
                        builder.AddAttribute(41, "BusinessEntity", sourceBeem);
                        builder.AddAttribute(42, "ValueHasChanged", EventCallback.Factory.Create<PelvevanComboBoxModel>(this, () => UpdateDataType(constraint)));
                        builder.AddAttribute(43, "Value", constraint.PropertyName);
                        builder.AddAttribute(44, "ValueChanged", new Action<string>(value => constraint.PropertyName = value));
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.AddMarkupContent(45, "\n                                ");
                        builder.OpenElement(46, "td");
                        builder.OpenComponent<SfDropDownList<string, PelvevanComboBoxModel>>(47);
                        // Uses the shared static operator list; the field settings below map its
                        // Value and Text members onto the list's value and display text.
                        builder.AddAttribute(48, "DataSource", (IEnumerable<PelvevanComboBoxModel>)searchOperators);
                        builder.AddAttribute(49, "Value", constraint.Operator);
                        builder.AddAttribute(50, "ValueChanged", EventCallback.Factory.Create<string>(this, value => constraint.Operator = value));
                        // Gives the dropdown the bound member as an expression, which Blazor input
                        // components use to identify the field.
                        builder.AddAttribute(51, "ValueExpression", (Expression<Func<string>>)(() => constraint.Operator));
                        builder.AddAttribute(52, "ChildContent", (RenderFragment)(fields =>
                        {
                            fields.OpenComponent<DropDownListFieldSettings>(53);
                            fields.AddAttribute(54, "Value", "Value");
                            fields.AddAttribute(55, "Text", "Text");
                            fields.CloseComponent();
                        }));
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.AddMarkupContent(56, "\n                                ");
                        // Added directly to the row without a wrapping td. The validation and
                        // footer rows reserve two columns here with colspan 2, matching the Type
                        // and Value headers.
                        builder.OpenComponent<ParameterValueSelector>(57);
                        builder.AddAttribute(58, "BusinessEntityEditModel", sourceBeem);
                        builder.AddAttribute(59, "Parameter", constraint.PropertyParameter);
                        builder.CloseComponent();
                        builder.AddMarkupContent(60, "\n                                ");
                        builder.OpenElement(61, "td");
                        builder.OpenComponent<DatatypeDropDownlist>(62);
                        builder.AddAttribute(63, "Value", constraint.DataType);
                        builder.AddAttribute(64, "ValueChanged", new Action<string>(value => constraint.DataType = value));
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.AddMarkupContent(65, "\n                                ");
                        builder.OpenElement(66, "td");
                        builder.OpenElement(67, "button");
                        builder.AddAttribute(68, "type", "button");
                        builder.AddAttribute(69, "class", "btn btn-sm");
                        builder.AddAttribute(70, "title", "Delete this constraint");
                        // Removes the row's constraint from the collection; because the handler is
                        // an EventCallback on this component, the list re-renders afterwards.
                        builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CopyAction.EnableConstraints.Constraint.Remove(constraint)));
                        builder.AddMarkupContent(72, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.OpenElement(73, "tr");
                        // The validation row is visible only while PropertyName is empty, and gets
                        // d-none once a property is chosen.
                        builder.AddAttribute(74, "class", string.IsNullOrEmpty(constraint.PropertyName) ? "" : "d-none");
                        builder.OpenElement(75, "td");
                        builder.AddAttribute(76, "style", "border-color: white !important;");
                        builder.AddAttribute(77, "class", "text-nowrap");
                        builder.AddAttribute(78, "width", "24%");
                        builder.OpenComponent<ValidationMessage<string>>(79);
                        // Points the message at this constraint's PropertyName, so only errors for
                        // that field show here.
                        builder.AddAttribute(80, "For", (Expression<Func<string>>)(() => constraint.PropertyName));
                        builder.CloseComponent();
                        builder.CloseElement();
                        // Blank cells with white borders keep the validation row aligned with the
                        // columns above it.
                        builder.AddMarkupContent(81, "\n                                <td style=\"border-color: white !important;\"></td>\n                                <td colspan=\"2\" style=\"border-color: white !important;\"></td>\n                                <td style=\"border-color: white !important;\"></td>\n                                <td style=\"border-color: white !important;\"></td>");
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.AddMarkupContent(82, "\n                ");
                builder.OpenElement(83, "tfoot");
                builder.OpenElement(84, "tr");
                // Spacer cells place the footer's add button in the last column, under the
                // header's add button.
                builder.AddMarkupContent(85, "<td></td>\n                        <td></td>\n                        <td colspan=\"2\"></td>\n                        <td></td>\n                        ");
                builder.OpenElement(86, "td");
                builder.OpenElement(87, "button");
                builder.AddAttribute(88, "class", "btn btn-sm");
                builder.AddAttribute(89, "type", "button");
                builder.AddAttribute(90, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNew));
                builder.AddAttribute(91, "title", "Add new constraint");
                builder.AddMarkupContent(92, "<i class=\"fas fa-plus text-success\"></i>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(93, "div");
                builder.AddAttribute(94, "class", "card-body");
                builder.AddAttribute(95, "style", "height: 100px;");
                builder.OpenElement(96, "div");
                builder.AddAttribute(97, "class", "position-relative text-nowrap");
                builder.OpenComponent<SfSpinner>(98);
                builder.AddAttribute(99, "Label", "Loading properties...");
                builder.AddAttribute(100, "Visible", true);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            // Closes the outer card div opened at the start, in both the table and spinner
            // branches.
            builder.CloseElement();
        }

        /// <summary>
        /// The source entity is refreshed on every parameter change; the properties are loaded
        /// when the list is still null or the copy action's Source has changed.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Resolves sourceBeem first, so the property dropdowns have their business entity
            // before propList is (re)loaded.
            await UpdateBEList();
            // Example: Source "A" then "B" triggers a reload, while a second "A" does not. On the
            // first call propList is null, so it always loads.
            if (propList == null || CopyAction?.Source != propListSource)
            {
                // Recorded before the load, so the next parameter set compares against the Source
                // being loaded.
                propListSource = CopyAction?.Source;
                await LoadBaseEntityProperties();
            }
        }
        protected override void OnInitialized()
        {
            // The null check means only the first instance queries ES; the list then lives for as
            // long as the static field does.
            if (searchOperators == null)
                searchOperators = ES.GetExtendedSearchOperators();
        }
        /// <summary>
        /// Supplies the list of base entities for the solution used in LoadBaseEntityProperties.
        /// </summary>
        [Inject] IBaseEntityEditService baseService { get; set; } = null;
        [Inject] IEditorService ES { get; set; } = null;
        [Inject] IBusinessEntityEditService beService { get; set; } = null;
        /// <summary>
        /// Per instance, and reloaded when the copy action's Source changes.
        /// </summary>
        List<Property> propList;
        string propListSource;
        // Load the properties of the source base entity
        private async Task LoadBaseEntityProperties()
        {
            // Runs the lookup through Task.Run, then InvokeAsync(StateHasChanged) brings the
            // re-render back onto the component's dispatcher.
            await Task.Run(() =>
            {
                // An empty or null Source yields an empty list rather than null, so the spinner is
                // replaced by an empty table.
                if (!string.IsNullOrEmpty(CopyAction.Source))
                {

                    List<BaseEntityEditModel> bes = baseService.GetBaseEntityList(Solution);
                    // Takes the first base entity whose Name equals Source exactly; if none
                    // matches, the result is again an empty list.
                    BaseEntityEditModel sourceBe = bes.FirstOrDefault(x => x.Name == CopyAction.Source);
                    if (sourceBe != null)
                    {
                        // ToList builds a new list, so later changes to this component's list do
                        // not change the collection on sourceBe.
                        propList = sourceBe.Properties.Property.ToList();
                    }
                    else
                    {
                        propList = new List<Property>();
                    }
                }
                else
                {
                    propList = new List<Property>();
                }
            });
            await InvokeAsync(StateHasChanged);
        }
        /// <summary>
        /// Creates missing containers on demand, so a copy action without EnableConstraints or
        /// without a Constraint collection still accepts a first row.
        /// </summary>
        private async Task AddNew()
        {
            // Tries to resolve the source entity before adding, for the case where it was not
            // found during parameter setting.
            if (sourceBeem == null)
            {
                await UpdateBEList();
            }

            if (CopyAction.EnableConstraints == null)
                CopyAction.EnableConstraints = new ConstraintsEditModel();

            if (CopyAction.EnableConstraints.Constraint == null)
                CopyAction.EnableConstraints.Constraint = new ObservableCollection<ConstraintEditModel>();

            // Appends a blank constraint. Its empty PropertyName makes the validation row visible
            // until a property is picked.
            CopyAction.EnableConstraints.Constraint.Add(new ConstraintEditModel());
        }
        // Remove the given constraint
        private void Remove(ConstraintEditModel cons)
        {
            CopyAction.EnableConstraints.Constraint.Remove(cons);
        }

        /// <summary>
        /// The Source value sourceBeem was last resolved for; it is kept apart from propListSource,
        /// which tracks the property load.
        /// </summary>
        string sourceName;
        public async Task UpdateBEList()
        {
            // Does nothing when CopyAction is null or its Source is unchanged. Since sourceName
            // starts as null, a null Source never triggers a lookup, and sourceBeem then stays
            // null.
            if (CopyAction != null && CopyAction.Source != sourceName)
            {
                sourceName = CopyAction.Source;
                // Null when no business entity in BeList has a Name equal to Source.
                sourceBeem = BeList.FirstOrDefault(x => x.Name == sourceName);
                await InvokeAsync(StateHasChanged);
            }
        }


        // When the base entity property is selected - updates the datatype
        private void UpdateDataType(ConstraintEditModel cons)
        {
            // Matches on BaseEntityPropertyName against the selected name; if nothing matches, the
            // row's DataType is left as it was.
            Property prop = propList.FirstOrDefault(x => x.BaseEntityPropertyName == cons.PropertyName);
            if (prop != null)
            {
                cons.DataType = GetDataType(prop);
            }
            // Re-renders so the data type dropdown shows the updated value.
            StateHasChanged();
        }
        /// <summary>
        /// Maps the DataType of the selected property to a datatype for the parameter list
        /// </summary>
        private string GetDataType(Property prop)
        {
            // Only "bool" is renamed, to "boolean"; the other listed types pass through unchanged,
            // and any unlisted type, for example "decimal", maps to an empty string.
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
    }
}
