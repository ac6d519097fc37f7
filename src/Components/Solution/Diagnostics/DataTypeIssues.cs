/*
 * Shows a diagnostics panel of data-type problems for the current solution. Its base entities are
 * loaded once on a background task, and each property whose DataTypeValidation result starts with
 * "Invalid" is listed under its entity's name. BuildRenderTree shows a spinner until beList is
 * set, then a search box and a table built from GetFilteredList. The filter field is shared by the
 * search box, the Clear button and GetFilteredList, so each edit re-renders the table with the new
 * filter. GetDbDataType and GetTypeCheck supply the database-type text and the error-icon tooltip.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Diagnostics
{
    public class DataTypeIssues : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Stays null until the background load in OnParametersSet finishes. BuildRenderTree uses
        /// null to choose the spinner, and the load runs only while it is still null.
        /// </summary>
        private List<BaseEntityEditModel> beList;
        [Inject]
        private IDataTypeService dataTypeService { get; set; }
        [Inject]
        private IBaseEntityEditService beService { get; set; }

        /// <summary>
        /// Starts empty rather than null because GetFilteredList calls ToLower on it and
        /// BuildRenderTree reads its Length. An empty filter matches every entity, since any string
        /// contains the empty string.
        /// </summary>
        private string filter = "";
        /// <summary>
        /// The numeric arguments are Blazor sequence numbers that identify each source position for
        /// diffing. Those inside loops repeat on every iteration by design, and each one must stay
        /// fixed for its position when the markup is edited.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            if (beList != null)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "style", "height: 89vh;");
                __builder.AddAttribute(2, "class", "position-absolute");
                __builder.OpenElement(3, "div");
                __builder.AddAttribute(4, "class", "d-flex p-1");
                __builder.AddAttribute(5, "title", "Search by name");
                __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(6);
                // Updates filter on every keystroke through oninput, not only on change. The
                // EventCallback is created with this as its receiver, so the component re-renders
                // after the assignment and the table is filtered again.
                __builder.AddComponentParameter(7, "oninput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, x => filter = x.Value.ToString()));
                __builder.AddComponentParameter(8, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(filter));
                __builder.AddComponentParameter(9, "Placeholder", "Search by name");
                __builder.CloseComponent();
                // The Clear button exists only while there is text to clear. Clicking it resets
                // filter to empty, and the re-render removes the button again.
                if (filter.Length > 0)
                {
                    __builder.OpenElement(10, "button");
                    __builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, (() => filter = "")));
                    __builder.AddAttribute(12, "class", "btn btn-outline-secondary");
                    __builder.AddAttribute(13, "title", "Clear search field");
                    __builder.AddContent(14, "Clear");
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.AddMarkupContent(15, "\n\n        ");
                __builder.OpenElement(16, "div");
                __builder.AddAttribute(17, "class", "list-group position-absolute overflow-auto");
                __builder.AddAttribute(18, "style", "height: 95%; width:500px;");
                if (beList != null)
                {
                    __builder.OpenElement(19, "table");
                    __builder.AddAttribute(20, "class", "table table-hover table-valign-center table-sm");
                    __builder.OpenElement(21, "tbody");
                    // Each entity gets a header row spanning all five columns. One row follows for
                    // each invalid property: navigator button, property name, database type, model
                    // data type and an error icon.
                    foreach (BaseEntityEditModel e in GetFilteredList())
                    {
                        __builder.OpenElement(22, "tr");
                        __builder.OpenElement(23, "td");
                        __builder.AddAttribute(24, "colspan", "5");
                        __builder.AddAttribute(25, "class", "bg-gray-light");
                        __builder.AddContent(26, e.Name);
                        __builder.CloseElement();
                        __builder.CloseElement();
                        // GetFilteredList only chooses which entities appear. This loop runs the
                        // validation again to pick the rows, so valid properties of a listed
                        // entity are not shown.
                        foreach (Property g in e.Properties.Property)
                        {
                            if (dataTypeService.DataTypeValidation(g, base.Solution).StartsWith("Invalid"))
                            {
                                __builder.OpenElement(27, "tr");
                                __builder.OpenElement(28, "td");
                                __builder.OpenComponent<BaseEntityNavigatorButton>(29);
                                __builder.AddComponentParameter(30, "BaseEntityEditModel", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BaseEntityEditModel>(e));
                                __builder.AddComponentParameter(31, "BaseProperty", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Property>(g));
                                __builder.AddComponentParameter(32, "EditTabAccordionName", "Attributes");
                                __builder.CloseComponent();
                                __builder.CloseElement();
                                __builder.AddMarkupContent(33, "\n                                        ");
                                __builder.OpenElement(34, "td");
                                __builder.AddContent(35, g.BaseEntityPropertyName);
                                __builder.CloseElement();
                                __builder.AddMarkupContent(36, "\n                                        ");
                                __builder.OpenElement(37, "td");
                                __builder.OpenElement(38, "span");
                                // GetDbDataType is called for both the tooltip and the text, so
                                // both show the same fallback message when column info or the
                                // property is missing.
                                __builder.AddAttribute(39, "title", GetDbDataType(g));
                                __builder.AddContent(40, GetDbDataType(g));
                                __builder.CloseElement();
                                __builder.CloseElement();
                                __builder.AddMarkupContent(41, "\n                                        ");
                                __builder.OpenElement(42, "td");
                                __builder.OpenElement(43, "span");
                                __builder.AddAttribute(44, "title", g.BaseEntityPropertyName + " data type: " + g.DataType);
                                __builder.AddContent(45, g.DataType);
                                __builder.CloseElement();
                                __builder.CloseElement();
                                __builder.AddMarkupContent(46, "\n                                        ");
                                __builder.OpenElement(47, "td");
                                __builder.OpenElement(48, "span");
                                // The tooltip carries the full validation message, which
                                // GetTypeCheck gets by calling DataTypeValidation once more for
                                // this property.
                                __builder.AddAttribute(49, "title", GetTypeCheck(g));
                                __builder.AddMarkupContent(50, "<i class=\"ml-2 fas fa-exclamation-circle text-danger\"></i>");
                                __builder.CloseElement();
                                __builder.CloseElement();
                                __builder.CloseElement();
                            }
                        }
                    }
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                __builder.CloseElement();
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(51, "div");
                __builder.AddAttribute(52, "class", "w-100 d-flex align-items-center justify-content-center radial-background");
                __builder.AddAttribute(53, "style", "height: 89vh;");
                __builder.OpenElement(54, "div");
                __builder.AddAttribute(55, "class", "position-relative text-nowrap");
                __builder.OpenComponent<Syncfusion.Blazor.Spinner.SfSpinner>(56);
                __builder.AddComponentParameter(57, "Label", "Gathering Information...");
                __builder.AddComponentParameter(58, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }

        /// <summary>
        /// Runs the service call on a thread-pool task so parameter setting returns at once. It
        /// queues StateHasChanged through InvokeAsync so the render request reaches the renderer's
        /// context. Because beList is cached, later parameter changes only request a re-render.
        /// </summary>
        protected override void OnParametersSet()
        {
            Task.Run(() =>
            {
                if (beList == null)
                {
                    beList = beService.GetBaseEntityList(Solution.Configuration.ID);
                }
                this.InvokeAsync(this.StateHasChanged);
            });
        }

        /// <summary>
        /// Keeps entities that have at least one invalid property, then keeps those with any
        /// property whose name contains filter, compared in lower case. The name match is checked
        /// over all properties: with "CustomerId" valid, "Amount" invalid and filter "cust", the
        /// entity passes and its table shows only the Amount row. The query is deferred and runs
        /// when BuildRenderTree enumerates it.
        /// </summary>
        private IEnumerable<BaseEntityEditModel> GetFilteredList()
        {
            var x = beList.Where(be => be.Properties.Property.Any(prop => dataTypeService.DataTypeValidation(prop, base.Solution).StartsWith("Invalid")));
            var y = x.Where(be => be.Properties.Property.Any(prop => prop.BaseEntityPropertyName.ToLower().Contains(filter.ToLower())));
            return y;
        }

        /// <summary>
        /// Returns the validation message used as the tooltip, or an empty string when property is
        /// null.
        /// </summary>
        private string GetTypeCheck(Property? property)
        {
            string msg = "";
            if (property != null)
            {
                msg = dataTypeService.DataTypeValidation(property, Solution);
            }
            return msg;
        }
        /// <summary>
        /// Returns the column's DATA_TYPE. It returns the text "Db is null" when DbColumnInfo is
        /// missing and "Property is null" when no property is given, and the table shows these
        /// messages as they are.
        /// </summary>
        private string? GetDbDataType(Property? property)
        {
            if (property != null)
            {
                if (property.DbColumnInfo != null)
                {
                    return property.DbColumnInfo.DATA_TYPE;
                }
                return "Db is null";
            }
            return "Property is null";
        }
    }
}
