/*
 * Renders an editable list of order-by entries for a lookup as a card holding a table, built by
 * hand with RenderTreeBuilder. Each entry in OrderBy.Append gets one row with a column drop-down,
 * a direction toggle and a remove button, then a second row with validation messages for that
 * entry. The three plus buttons all call AddNew, which appends a blank entry, and Remove deletes
 * the clicked one. OnParametersSet replaces a null OrderBy before the first render.
 * GetUnSelectedColumns narrows Columns so a drop-down offers its own current column plus any
 * column no other entry has picked.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Editor.Components.General;
using Pelvevan.Models;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Models.Enums;

namespace Pelvevan.Blazor.Editor.Components.Solution.Lookups
{
    public class LookupOrderComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Edits go straight into this object's Append list; the component raises no change event
        /// of its own for them.
        /// </summary>
        [Parameter]
        public LookupOrderBy OrderBy { get; set; }

        /// <summary>
        /// Read by GetUnSelectedColumns without a null check, so it must be set whenever Append has
        /// at least one entry.
        /// </summary>
        [Parameter]
        public List<DbColumnInfo> Columns { get; set; }

        /// <summary>
        /// Sequence numbers belong to source positions, not loop iterations, so every row reuses
        /// the same numbers and rows are matched by position; without keys, removing an entry
        /// shifts the following rows' data up.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card-header");
            builder.AddMarkupContent(4, "\n        Order                ");
            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "class", "btn btn-sm");
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNew));
            builder.AddMarkupContent(8, "<i class=\"fas fa-plus text-success\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(9, "\n    ");
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "card-body");
            builder.OpenElement(12, "table");
            builder.AddAttribute(13, "class", "table table-sm");

            builder.OpenElement(14, "thead");
            builder.OpenElement(15, "tr");
            builder.AddMarkupContent(16, "<th>FieldName</th>");
            builder.AddMarkupContent(17, "<th>Order</th>");
            builder.OpenElement(18, "th");
            builder.OpenElement(19, "button");
            builder.AddAttribute(20, "class", "btn btn-sm");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNew));
            builder.AddMarkupContent(23, "<i class=\"fas fa-plus text-success\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(24, "\n            ");
            builder.OpenElement(25, "tbody");
            // Enumerating the live list is fine because AddNew and Remove change it only from
            // event handlers, never during rendering.
            foreach (var orderByAppend in OrderBy.Append)
            {
                builder.OpenElement(26, "tr");

                builder.OpenElement(27, "td");
                builder.OpenComponent<TableColumnDropDownList>(28);
                // Each row gets its own filtered list so two rows cannot pick the same column,
                // while the row's current column stays selectable.
                builder.AddComponentParameter(29, "Columns", GetUnSelectedColumns(orderByAppend.FieldName));
                builder.AddComponentParameter(30, "Value", orderByAppend.FieldName);
                // The foreach variable is fresh per iteration, so each callback writes FieldName
                // back to its own entry.
                builder.AddComponentParameter(31, "ValueChanged", EventCallback.Factory.Create<string>(this, value => orderByAppend.FieldName = value));
                builder.CloseComponent();
                builder.CloseElement();

                builder.AddMarkupContent(32, "\n                        ");
                builder.OpenElement(33, "td");
                builder.OpenElement(34, "button");
                builder.AddAttribute(35, "class", "btn btn-sm btn-outline-secondary order-btn");
                builder.AddAttribute(36, "type", "button");
                // ToggleOrderMode runs on the entry itself; because the callback's receiver is
                // this component, the component re-renders afterwards and shows the new direction.
                builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, orderByAppend.ToggleOrderMode));
                // Both branches show the direction's name; only the icon differs, sort-alpha-down
                // for Ascending and sort-alpha-up for any other value.
                if (orderByAppend.OrderDirection == OrderModes.Ascending)
                {
                    builder.OpenElement(38, "span");
                    builder.AddAttribute(39, "class", "me-1");
                    builder.AddAttribute(40, "style", "font-size:smaller");
                    builder.AddContent(41, orderByAppend.OrderDirection.ToString());
                    builder.CloseElement();
                    builder.AddMarkupContent(42, "<i class=\"fas fa-sort-alpha-down\" style=\"font-size:smaller\"></i>");
                }
                else
                {
                    builder.OpenElement(43, "span");
                    builder.AddAttribute(44, "class", "me-1");
                    builder.AddAttribute(45, "style", "font-size:smaller");
                    builder.AddContent(46, orderByAppend.OrderDirection.ToString());
                    builder.CloseElement();
                    builder.AddMarkupContent(47, "\n                                    <i class=\"fas fa-sort-alpha-up\" style=\"font-size:smaller\"></i>");
                }
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(48, "\n                        ");
                builder.OpenElement(49, "td");
                builder.OpenElement(50, "button");
                builder.AddAttribute(51, "class", "btn btn-sm");
                builder.AddAttribute(52, "type", "button");
                // List.Remove deletes the first entry equal to the clicked one and does nothing if
                // it is already gone.
                builder.AddAttribute(53, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Remove(orderByAppend)));
                builder.AddMarkupContent(54, "<i class=\"fas fa-times text-danger\"></i>");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();

                // ValidationMessage needs an EditContext cascaded from an enclosing form; the For
                // expressions tie each message to this entry's members.
                builder.OpenElement(55, "tr");
                builder.OpenElement(56, "td");
                builder.OpenComponent<ValidationMessage<string>>(57);
                builder.AddComponentParameter(58, "For", (Expression<Func<string>>)(() => orderByAppend.FieldName));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(59, "\n                        ");
                builder.OpenElement(60, "td");
                builder.OpenComponent<ValidationMessage<string>>(61);
                // This message follows the string member Direction, not the OrderDirection value
                // shown on the toggle button.
                builder.AddComponentParameter(62, "For", (Expression<Func<string>>)(() => orderByAppend.Direction));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(63, "\n                        <td></td>");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.AddMarkupContent(64, "\n            ");
            builder.OpenElement(65, "tfoot");
            builder.OpenElement(66, "tr");
            builder.AddMarkupContent(67, "<td></td>\n                    <td></td>\n                    ");
            builder.OpenElement(68, "td");
            builder.OpenElement(69, "button");
            builder.AddAttribute(70, "class", "btn btn-sm");
            builder.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNew));
            builder.AddMarkupContent(72, "<i class=\"fas fa-plus text-success\"></i>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs before each render that follows new parameters, so later code can use OrderBy
        /// without a check. The replacement object exists only here and is not handed back to the
        /// parent.
        /// </summary>
        protected override void OnParametersSet()
        {
            if(OrderBy is null)
            {
                OrderBy = new LookupOrderBy();
            }
        }

        private void AddNew()
        {
            // The new entry goes to the end of the list; the event callback's re-render adds its
            // row.
            OrderBy.Append.Add(new LookupAppend());
        }

        private void Remove(LookupAppend selectItem)
        {
            OrderBy.Append.Remove(selectItem);
        }

        /// <summary>
        /// Example: Columns A, B, C and entries with FieldName A and B. For the row holding A, A
        /// matches includeValue and is kept, B is skipped as used elsewhere, and C is kept, giving
        /// A, C. For a new entry with a null name, A and B are skipped and only C is offered.
        /// </summary>
        private List<DbColumnInfo> GetUnSelectedColumns(string? includeValue)
        {
            var columns = new List<DbColumnInfo>();
            foreach (var column in Columns)
            {
                // Checked first because this row's own name is also in Append and would otherwise
                // be filtered out.
                if(column.COLUMN_NAME == includeValue)
                {
                    columns.Add(column);
                    continue;
                }
                else if (OrderBy.Append.Any(x => x.FieldName == column.COLUMN_NAME))
                {
                    continue;
                }
                else
                {
                    columns.Add(column);
                }
            }
            return columns;
        }
    }
}
