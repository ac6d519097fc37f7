/*
 * Renders a read-only, styled preview of a navigation URL from a NewNavigationUrl. Path parameters
 * come first as {value} segments, then an optional /source/{controller value} pair, then a query
 * string of name={value} pairs. Names and values go into separate spans with param-name and
 * param-value classes, and values are wrapped in braces as placeholders rather than substituted.
 * In the query, business entity parameters are listed before plain parameters, with ampersands
 * placed so both lists read as one sequence. Nothing renders while Navigation is null.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Blazor.Editor.Components.General.Navigation
{
    public class NavigationUrlViewer : PelvevanSolutionComponentBase
    {
        [Parameter] public NewNavigationUrl? Navigation { get; set; }
        [Parameter] public bool Truncate { get; set; } = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Navigation != null)
            {
                builder.OpenElement(0, "div");
                // When Truncate is set, text-truncate keeps the preview on one line; otherwise the
                // empty string only leaves extra whitespace in the class list.
                builder.AddAttribute(1, "class", $"navigation-viewer {(Truncate ? "text-truncate" : "")} d-flex align-items-center");

                // The null-conditional makes a null Parameters list compare as false, so the block
                // is skipped for null as well as for an empty list.
                if (Navigation.PathParameters.Parameters?.Count > 0)
                {
                    foreach (PelvevanParameter pathParameter in Navigation.PathParameters.Parameters)
                    {
                        // Sequence numbers are fixed per source position, so every loop iteration
                        // reuses the same numbers; Blazor's diff relies on them to match elements
                        // between renders.
                        builder.OpenElement(2, "span");
                        builder.AddAttribute(3, "class", "param-value");
                        builder.AddMarkupContent(4, "\n                    {");
                        builder.AddContent(5, pathParameter.Value);
                        builder.AddMarkupContent(6, "}\n                ");
                        builder.CloseElement();
                        if (pathParameter != Navigation.PathParameters.Parameters.Last() || Navigation.PathParameters.Parameters.Count > 0)
                        {
                            builder.AddMarkupContent(7, "<span>/</span>");
                        }
                    }
                }

                // A null or empty Source skips this segment; for example Source "orders" with
                // controller value "id" renders /orders/{id}.
                if (Navigation.Source?.Length > 0)
                {
                    builder.OpenElement(8, "span");
                    builder.AddAttribute(9, "class", "param-name");
                    builder.AddContent(10, "/");
                    builder.AddContent(11, Navigation.Source);
                    builder.CloseElement();
                    builder.AddMarkupContent(12, "\n            ");
                    builder.OpenElement(13, "span");
                    builder.AddAttribute(14, "class", "param-value");
                    builder.AddContent(15, "/{");
                    builder.AddContent(16, Navigation.ControllerParameter.Value);
                    builder.AddContent(17, "}");
                    builder.CloseElement();
                }

                // The ? is written once if either query list has items; for example entity
                // parameter a=x and plain parameter b=y render ?a={x}&b={y}.
                if (Navigation.Parameters.Parameters.Count > 0 || Navigation.BusinessEntityParameters.Parameters.Count > 0)
                {
                    builder.AddMarkupContent(18, "<span>?</span>");

                    foreach (PelvevanParameter entityParameter in Navigation.BusinessEntityParameters.Parameters)
                    {
                        builder.OpenElement(19, "span");
                        builder.AddAttribute(20, "class", "param-name");
                        builder.AddContent(21, entityParameter.Name);
                        builder.CloseElement();
                        builder.AddMarkupContent(22, "\n                ");
                        builder.AddMarkupContent(23, "<span>=</span>\n                ");
                        builder.OpenElement(24, "span");
                        builder.AddAttribute(25, "class", "param-value");
                        builder.AddMarkupContent(26, "\n                    {");
                        builder.AddContent(27, entityParameter.Value);
                        builder.AddMarkupContent(28, "}\n                ");
                        builder.CloseElement();
                        // An & follows each entity parameter except the last, and the last one too
                        // when plain parameters come after, so the join between the two lists gets
                        // its separator.
                        if (entityParameter != Navigation.BusinessEntityParameters.Parameters.Last() || Navigation.Parameters.Parameters.Count > 0)
                        {
                            builder.AddMarkupContent(29, "<span>&</span>");
                        }
                    }

                    foreach (PelvevanParameter parameter in Navigation.Parameters.Parameters)
                    {
                        builder.OpenElement(30, "span");
                        builder.AddAttribute(31, "class", "param-name");
                        builder.AddContent(32, parameter.Name);
                        builder.CloseElement();
                        builder.AddMarkupContent(33, "\n                ");
                        builder.AddMarkupContent(34, "<span>=</span>\n                ");
                        builder.OpenElement(35, "span");
                        builder.AddAttribute(36, "class", "param-value");
                        builder.AddMarkupContent(37, "\n                    {");
                        builder.AddContent(38, parameter.Value);
                        builder.AddMarkupContent(39, "}\n                ");
                        builder.CloseElement();
                        // Plain parameters end the URL, so only items other than the last are
                        // followed by &, leaving no trailing separator.
                        if (parameter != Navigation.Parameters.Parameters.Last())
                        {
                            builder.AddMarkupContent(40, "<span>&</span>");
                        }
                    }
                }

                builder.CloseElement();
            }
        }
    }

}
