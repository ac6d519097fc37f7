/*
 * Renders the two table cells for one custom component property: a label cell with the property's
 * name and type, and an input cell for its value. On each parameter update, the property's type
 * name selects which of the cascaded return variables are offered as choices. Those choices are
 * filtered by variable type and, for business-entity types, also by entity name. Structured types
 * get a dropdown bound to that filtered list and to the grid item's source method action. Any
 * other non-empty type gets a free text box. Both editors write back through `Value`, which tells
 * the parent through `ValueChanged`.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.General.PelvevanVariable;
using Pelvevan.Blazor.Editor.Components.Solution.Actions;
using Pelvevan.Blazor.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;
using System.Collections.Generic;
using System.Linq;



namespace Pelvevan.Blazor.Editor.Components.Solution.GridDashboardComponents.Grid.EditPopups
{
    public class ComponentPropertyItems : PelvevanSolutionComponentBase
    {
        [Parameter]
        public CustomComponentPropertyInfo Property { get; set; }

        /// <summary>
        /// Backing field for `Value`, compared in the setter before any change is reported.
        /// </summary>
        private string value;

        [Parameter]
        public string Value
        {
            get => value;
            // Raising `ValueChanged` only when the string actually differs means a parent that
            // binds back the same value it just received does not trigger another notification.
            // The callback is started without being awaited.
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    ValueChanged.InvokeAsync(value);
                }
            }
        }
        [CascadingParameter(Name = "GridComponentItem")]
        public GridComponentItem GridComponentItem { get; set; }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        private PelvevanParameterType selectedType = PelvevanParameterType.Text;
        [CascadingParameter(Name = "ReturnVariables")]
        public List<ActionVariableMeta>  ReturnVariables { get; set; }
        /// <summary>
        /// Starts empty. For a type name that `FillTypes` does not match, the list from the
        /// previous parameter set is kept.
        /// </summary>
        private List<ActionVariableMeta> dataSource = new List<ActionVariableMeta>();
        private string businessEntityName = "";

        [Inject]
        private IPelvevanBusinessEntityEditService SBES { get; set; } = null;

        /// <summary>
        /// Runs on every parameter update, so the choice list follows changes to `Property`,
        /// `ReturnVariables` or the cascaded grid item. An empty type name leaves `dataSource`
        /// untouched.
        /// </summary>
        protected override void OnParametersSet()
        {
           
            if (!string.IsNullOrEmpty(Property.PropertyTypeName))
            {
                 FillTypes(Property.PropertyTypeName);
            }

        }
        /// <summary>
        /// Maps a property type name to the variable types it accepts. For example, "Data" keeps
        /// variables of type Dictionary, KeyValuePair or KeyValuePairList, and "TextArray" keeps
        /// only List variables.
        /// </summary>
        private void FillTypes(string parameterType)
        {
            switch (parameterType)
            {
                case "TextArray":
                    dataSource = ReturnVariables.Where(x => x.Type== ActionVariableTypes.List).ToList();

                    break;
                case "NumberArray":
                    dataSource = ReturnVariables.Where(x => x.Type == ActionVariableTypes.NumberArray).ToList();
                  
                    break;

                case "Data":
                    dataSource = ReturnVariables.Where(x => x.Type == ActionVariableTypes.Dictionary || x.Type == ActionVariableTypes.KeyValuePair|| x.Type== ActionVariableTypes.KeyValuePairList).ToList();

                    break;

                case "DataTable":
                    dataSource = ReturnVariables.Where(x => x.Type == ActionVariableTypes.DataTable).ToList();
                    break;
                case "Bool":
                    dataSource =   ReturnVariables.Where(x => x.Type == ActionVariableTypes.Boolean).ToList();
                    break;
                case "PelvevanBusinessEntity":
                    // Business-entity choices are only rebuilt when the grid item has a source
                    // method action. Otherwise `dataSource` stays as it was.
                    if (GridComponentItem.SourceMethodAction != null)
                    {
                        dataSource = ReturnVariables.Where(x => x.Type == ActionVariableTypes.BusinessEntity).ToList();
                        // Narrows further by entity name. With `BusinessEntityType` "Order", only
                        // variables whose `BusinessEntityName` equals "Order" remain. An empty
                        // `BusinessEntityType` keeps every business-entity variable.
                        if (!string.IsNullOrEmpty(Property.BusinessEntityType))
                        {
                            dataSource = dataSource.Where(x =>x.BusinessEntityName== Property.BusinessEntityType).ToList();
                        }

                    }
                    break;
                case "PelvevanBusinessEntityList":
                    if (GridComponentItem.SourceMethodAction != null)
                    {
                        dataSource = ReturnVariables.Where(x => x.Type == ActionVariableTypes.BusinessEntityList).ToList();
                        if (!string.IsNullOrEmpty(Property.BusinessEntityType))
                        {
                            dataSource = dataSource.Where(x => x.BusinessEntityName == Property.BusinessEntityType).ToList();
                        }

                    }
                    break;
            }


        }

        /// <summary>
        /// The label cell reads, for example, "Amount (NumberArray)". Business-entity types add a
        /// span with the entity type in brackets.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "td");
            builder.AddContent(1, Property.Name + " (" + Property.PropertyTypeName + ")");
            if (Property.PropertyTypeName == "PelvevanBusinessEntity" || Property.PropertyTypeName == "PelvevanBusinessEntityList")
            {
                builder.OpenElement(2, "span");
                builder.AddContent(3, "(" + Property.BusinessEntityType + ")");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(5, "td");
            if (!string.IsNullOrEmpty(Property.PropertyTypeName))
            {
                // Only these six type names get the dropdown. "Bool" and every other name fall to
                // the text box.
                switch (Property.PropertyTypeName)
                {
                    case "TextArray":
                    case "NumberArray":
                    case "Data":
                    case "DataTable":
                    case "PelvevanBusinessEntity":
                    case "PelvevanBusinessEntityList":
                        builder.OpenComponent<ActionVariableDropdownList>(6);
                        builder.AddComponentParameter(7, "Action", GridComponentItem.SourceMethodAction);
                        builder.AddComponentParameter(8, "DataSource", dataSource);
                        builder.AddComponentParameter(9, "Value", Value);
                        // Assigns through the `Value` property rather than the field, so the
                        // setter's change check and `ValueChanged` notification apply to dropdown
                        // edits too.
                        builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, (string newValue) => Value = newValue));
                        builder.CloseComponent();
                        break;
                    default:
                        builder.OpenComponent<PelvevanDynamicVariableTextbox>(11);
                        builder.AddComponentParameter(12, "Text", Value);
                        builder.AddComponentParameter(13, "TextChanged", EventCallback.Factory.Create<string>(this, (string newValue) => Value = newValue));
                        builder.CloseComponent();
                        break;
                }
            }
            else
            {
                // Shown in place of any editor when the property has no type name.
                builder.AddMarkupContent(14, "<dvi><strong>Undetected type </strong></dvi>");
            }
            builder.CloseElement();
        }
    }
}
