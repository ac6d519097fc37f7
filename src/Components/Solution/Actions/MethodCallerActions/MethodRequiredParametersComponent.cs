/*
 * Renders a table with one row per required parameter of an action, where each row lets the user
 * bind that parameter to a typed value or to one of the action's variables. OnParametersSet caches
 * the action's incoming business entity metas, and BuildRenderTree then switches on each
 * parameter's type to pick a row renderer. Rows that bind to Parameter.Value get a
 * PelvevanParameter created first. The row helpers share RenderNameCell and RenderDropdown, and
 * edits flow back through EventCallbacks that write straight into the entries of the
 * RequiredParameters list passed in.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.General.ParametersAndConditions;
using Pelvevan.Blazor.Editor.Components.General.PelvevanVariable;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;
using Microsoft.AspNetCore.Components.Web;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.MethodCallerActions
{
    public class MethodRequiredParametersComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Must be non-null at render time, since the foreach over it would throw otherwise. Its
        /// entries are mutated in place: Parameter may be created here, and Value or ID are set by
        /// UI callbacks.
        /// </summary>
        [Parameter] public List<ActionVariableDynamicMeta> RequiredParameters { get; set; }

        /// <summary>
        /// Must be non-null before OnParametersSet runs, because it is dereferenced there and again
        /// in several row helpers on every render.
        /// </summary>
        [Parameter] public IAction Action { get; set; }

        /// <summary>
        /// Rebuilds both cached lists whenever parameters change, so the business entity dropdowns
        /// follow the current Action; GetAllActionVariableMetas is called once per list.
        /// </summary>
        protected override void OnParametersSet()
        {
            incomingBusinessEntityMeta = Action.GetAllActionVariableMetas().Where(x => x.Type == ActionVariableTypes.IncomingBusinessEntity).ToList();
            incomingBusinessListEntityMeta = Action.GetAllActionVariableMetas().Where(x => x.Type == ActionVariableTypes.IncomingBusinessEntityList).ToList();
        }
        /// <summary>
        /// Passed as hideDropdown for single business entity rows only, so true leaves their input
        /// cell empty while list entity rows still show a dropdown.
        /// </summary>
        [Parameter] public bool IsDebugMode { get; set; } = false;
        /// <summary>
        /// Replaced in OnParametersSet; the initial empty lists keep the fields non-null until
        /// then.
        /// </summary>
        List<ActionVariableMeta> incomingBusinessEntityMeta = new List<ActionVariableMeta>();
        List<ActionVariableMeta> incomingBusinessListEntityMeta = new List<ActionVariableMeta>();

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "table");
            __builder.AddAttribute(1, "class", "table");
            // Three columns: parameter name, an empty spacer, and the input used to supply a
            // value.
            __builder.AddMarkupContent(2, "<thead><tr><th width=\"20%\">Required Parameters</th>\n            <th width=\"15%\"></th>\n            <th width=\"65%\">Available Parameters</th></tr></thead>\n    ");
            __builder.OpenElement(3, "tbody");
            // Each entry yields exactly one row; an empty list leaves the tbody empty.
            foreach (var rpr in RequiredParameters)
            {
                // Viewed as ActionVariableMeta to read Name, Type and BusinessEntityName.
                ActionVariableMeta meta = rpr;
                // Type is nullable, as the .Value read below shows; a null Type matches no case
                // and falls to default.
                switch (meta.Type)
                {
                    // Free-text types get a text box bound directly to Parameter.Value.
                    case ActionVariableTypes.String:
                    case ActionVariableTypes.Text:
                        rpr.Parameter ??= new PelvevanParameter();
                        RenderTextboxRow(__builder, rpr);
                        break;
                    // Loosely typed parameters use ParameterRowComponent, which receives the whole
                    // PelvevanParameter rather than just its Value.
                    case ActionVariableTypes.Object:
                    case ActionVariableTypes.Dynamic:
                    case ActionVariableTypes.Any:
                        rpr.Parameter ??= new PelvevanParameter();
                        RenderParameterRow(__builder, rpr);
                        break;
                    // Tabular types use the dropdown in data-source mode, so no filtered variable
                    // list is passed.
                    case ActionVariableTypes.DataTable:
                    case ActionVariableTypes.DataSet:
                    case ActionVariableTypes.DataRow:
                        rpr.Parameter ??= new PelvevanParameter();
                        RenderDropdownRow(__builder, rpr, null, true);
                        break;
                    // These types offer only action variables of exactly the same type, e.g. an
                    // Integer parameter lists only Integer variables.
                    case ActionVariableTypes.Boolean:
                    case ActionVariableTypes.DateTime:
                    case ActionVariableTypes.Integer:
                    case ActionVariableTypes.Decimal:
                    case ActionVariableTypes.Guid:
                    case ActionVariableTypes.Xml:
                    case ActionVariableTypes.Json:
                    case ActionVariableTypes.List:
                    case ActionVariableTypes.Dictionary:
                        rpr.Parameter ??= new PelvevanParameter();
                        RenderDropdownRow(__builder, rpr, VariablesOfType(meta.Type.Value), false);
                        break;
                    // A single entity binds to rpr.ID rather than to Parameter, so no
                    // PelvevanParameter is created for it.
                    case ActionVariableTypes.IncomingBusinessEntity:
                        RenderBusinessEntityRow(__builder, rpr, "strong", incomingBusinessEntityMeta, IsDebugMode, rpr.ID, value => rpr.ID = value);
                        break;
                    case ActionVariableTypes.IncomingBusinessEntityList:
                        // A list entity binds to rpr.Parameter.Value and always shows the
                        // dropdown. Parameter is created first, as in the other cases.
                        rpr.Parameter ??= new PelvevanParameter();
                        RenderBusinessEntityRow(__builder, rpr, "i", incomingBusinessListEntityMeta, false, rpr.Parameter.Value, value => rpr.Parameter.Value = value);
                        break;
                    // Any unlisted type, including a null Type, gets a placeholder row with no
                    // input.
                    default:
                        RenderNotImplementedRow(__builder, rpr);
                        break;
                }
            }
            // Closes tbody and then table, matching the elements opened for them above.
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Filters the variables returned by GetActionVariables(null, false) to an exact type
        /// match. It is evaluated anew for each such row on every render.
        /// </summary>
        private List<ActionVariableMeta> VariablesOfType(ActionVariableTypes type)
        {
            return Action.GetActionVariables(null, false).Where(av => av.Type == type).ToList();
        }

        /// <summary>
        /// Produces text like "Amount (Decimal)" for a parameter named Amount of type Decimal.
        /// </summary>
        private static void RenderNameCell(RenderTreeBuilder builder, ActionVariableMeta meta)
        {
            builder.OpenElement(0, "td");
            builder.AddContent(1, $"{meta.Name} ({meta.Type})");
            builder.CloseElement();
        }

        /// <summary>
        /// Requires rpr.Parameter to be set by the caller. The callback is created with this as
        /// receiver, so the component re-renders after each text change.
        /// </summary>
        private void RenderTextboxRow(RenderTreeBuilder builder, ActionVariableDynamicMeta rpr)
        {
            builder.OpenElement(0, "tr");
            RenderNameCell(builder, rpr);
            builder.AddMarkupContent(1, "\n                        <td></td>\n                        ");
            builder.OpenElement(2, "td");
            builder.OpenComponent<PelvevanDynamicVariableTextbox>(3);
            builder.AddComponentParameter(4, "Width", "100%");
            builder.AddComponentParameter(5, "Text", rpr.Parameter.Value);
            builder.AddComponentParameter(6, "TextChanged", EventCallback.Factory.Create<string>(this, value => rpr.Parameter.Value = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// String variables are offered alongside the Any, Object and Dynamic ones, so a loose
        /// parameter can also take a string variable.
        /// </summary>
        private void RenderParameterRow(RenderTreeBuilder builder, ActionVariableDynamicMeta rpr)
        {
            var dataSource = Action.GetActionVariables(null, false)
                .Where(av => av.Type == ActionVariableTypes.Any
                    || av.Type == ActionVariableTypes.Object
                    || av.Type == ActionVariableTypes.Dynamic
                    || av.Type == ActionVariableTypes.String)
                .ToList();

            builder.OpenElement(0, "tr");
            RenderNameCell(builder, rpr);
            builder.AddMarkupContent(1, "\n\n                        ");
            builder.OpenComponent<ParameterRowComponent>(2);
            builder.AddComponentParameter(3, "ValueOnly", false);
            builder.AddComponentParameter(4, "IsNotRow", true);
            builder.AddComponentParameter(5, "IsConstraint", false);
            builder.AddComponentParameter(6, "Parameter", rpr.Parameter);
            builder.AddComponentParameter(7, "ShowLabel", false);
            builder.AddComponentParameter(8, "Action", Action);
            builder.AddComponentParameter(9, "ActionVariableDataSource", dataSource);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// dataSource may be null when isDataSource is true, as in the DataTable, DataSet and
        /// DataRow case.
        /// </summary>
        private void RenderDropdownRow(RenderTreeBuilder builder, ActionVariableDynamicMeta rpr, List<ActionVariableMeta> dataSource, bool isDataSource)
        {
            builder.OpenElement(0, "tr");
            RenderNameCell(builder, rpr);
            builder.AddMarkupContent(1, "\n                        <td></td>\n\n                        ");
            builder.OpenElement(2, "td");
            RenderDropdown(builder, dataSource, isDataSource, rpr.Parameter.Value, value => rpr.Parameter.Value = value);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The value and valueChanged pair lets one row bind either rpr.ID or rpr.Parameter.Value.
        /// entityNameTag wraps the entity name: strong for a single entity, i for a list. The name
        /// cell is built inline because it also shows BusinessEntityName.
        /// </summary>
        private void RenderBusinessEntityRow(RenderTreeBuilder builder, ActionVariableDynamicMeta rpr, string entityNameTag, List<ActionVariableMeta> dataSource, bool hideDropdown, string value, System.Action<string> valueChanged)
        {
            ActionVariableMeta meta = rpr;
            builder.OpenElement(0, "tr");
            builder.OpenElement(1, "td");
            builder.AddContent(2, $"{meta.Name} ({meta.Type})");
            builder.AddContent(3, " ");
            builder.OpenElement(4, entityNameTag);
            builder.AddContent(5, meta.BusinessEntityName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(6, "\n                        <td></td>\n\n                        ");
            builder.OpenElement(7, "td");
            // When hidden, the third cell is still opened and closed, so the row keeps three
            // columns.
            if (!hideDropdown)
            {
                RenderDropdown(builder, dataSource, false, value, valueChanged);
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Sets exactly one of IsDataSource or DataSource, leaving the other at the dropdown's own
        /// default.
        /// </summary>
        private void RenderDropdown(RenderTreeBuilder builder, List<ActionVariableMeta> dataSource, bool isDataSource, string value, System.Action<string> valueChanged)
        {
            builder.OpenComponent<ActionVariableDropdownList>(0);
            builder.AddComponentParameter(1, "Action", Action);
            if (isDataSource)
            {
                builder.AddComponentParameter(2, "IsDataSource", true);
            }
            else
            {
                builder.AddComponentParameter(3, "DataSource", dataSource);
            }
            builder.AddComponentParameter(4, "Value", value);
            // The setter is wrapped in an EventCallback bound to this, so a selection both stores
            // the value and triggers a re-render of this component.
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            builder.CloseComponent();
        }

        /// <summary>
        /// Shows the name and type with a notice instead of an input, so the parameter is never
        /// modified for these types.
        /// </summary>
        private static void RenderNotImplementedRow(RenderTreeBuilder builder, ActionVariableMeta meta)
        {
            builder.OpenElement(0, "tr");
            builder.OpenElement(1, "td");
            builder.AddAttribute(2, "valign", "middle");
            builder.AddContent(3, $"{meta.Name} ({meta.Type})");
            builder.CloseElement();
            builder.AddMarkupContent(4, "\n                        <td></td>\n\n                        ");
            builder.AddMarkupContent(5, "<td valign=\"middle\">\n                            Type is not implemented yet!\n\n                        </td>");
            builder.CloseElement();
        }
    }
}
