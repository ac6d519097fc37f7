/*
 * Renders the debug view of a data parser step, showing its input type and then a section that
 * depends on that type. For file, form-file and regex inputs it lists each parse parameter with
 * the result type that matches the input type. For variable inputs it resolves the incoming
 * variable's display name and shows each output's optional constraint and its chain of output-type
 * details. For request-body inputs it shows each output parameter's name and cast type. The render
 * tree and the name lookup both read the same DataParserAction parameter, so that parameter must
 * be set before the first render.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Constraint;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Enums;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    /// <summary>
    /// Display-only component: it reads DataParserAction and never changes it, and its whole markup
    /// is rebuilt from that object on each render.
    /// </summary>
    public class DataParserActionDebugSettingComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Read without null checks on every render, as are InputType and ParseParameters, so the
        /// parent has to supply it before rendering.
        /// </summary>
        [Parameter]
        public DataParserAction DataParserAction { get; set; }

        /// <summary>
        /// Each builder call carries a fixed sequence number that Blazor uses to match frames
        /// between renders. A new call needs its own unused number, and every OpenElement or
        /// OpenComponent must be closed in nesting order.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The input type row is always rendered first, whatever the switch below picks.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row-item");
            builder.AddMarkupContent(2, "<div class=\"name\">Input File</div>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "value");
            builder.AddContent(5, DataParserAction.InputType);
            builder.CloseElement();
            builder.CloseElement();

            // There is no default branch, so for any other input type only the input type row
            // above appears.
            switch (DataParserAction.InputType)
            {
                // These three input types share one layout and differ only in which result-type
                // field is shown for each parse parameter.
                case DataParserInputTypes.FormFile:
                case DataParserInputTypes.File:
                case DataParserInputTypes.Regex:
                    // The input parameter is handed to the shared viewer under the fixed label
                    // "Json File" for all three of these input types.
                    builder.OpenComponent<DebugPelvevanParameterViewerComponent>(6);
                    builder.AddComponentParameter(7, "Parameter", DataParserAction.InputParameter);
                    builder.AddComponentParameter(8, "ParameterName", "Json File");
                    builder.CloseComponent();
                    builder.AddMarkupContent(9, "\n");
                    builder.OpenElement(10, "div");
                    builder.AddAttribute(11, "class", "parse-parameter");
                    builder.AddMarkupContent(12, "<div class=\"header\">Parse Parameters</div>");
                    // Each parse parameter becomes one item holding its name, its Parameter value
                    // and its result type. An empty list leaves only the "Parse Parameters"
                    // header.
                    foreach (var parserParameter in DataParserAction.ParseParameters)
                    {
                        builder.OpenElement(13, "div");
                        builder.AddAttribute(14, "class", "item");
                        builder.OpenElement(15, "div");
                        builder.AddAttribute(16, "class", "name");
                        builder.AddContent(17, parserParameter.Name);
                        builder.CloseElement();
                        builder.AddMarkupContent(18, "\n");
                        builder.OpenElement(19, "div");
                        builder.AddAttribute(20, "class", "value");
                        builder.OpenElement(21, "div");
                        builder.AddAttribute(22, "class", "parameter");
                        builder.AddMarkupContent(23, "<div class=\"left\">Parameter:</div>");
                        builder.OpenElement(24, "div");
                        builder.AddAttribute(25, "class", "right");
                        builder.AddContent(26, parserParameter.Value);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.AddMarkupContent(27, "\n");
                        builder.OpenElement(28, "div");
                        builder.AddAttribute(29, "class", "result");
                        builder.AddMarkupContent(30, "<div class=\"left\">Result Type:</div>");
                        builder.OpenElement(31, "div");
                        builder.AddAttribute(32, "class", "right type");
                        // The case label guarantees InputType is one of these three values, so
                        // exactly one of the three span blocks renders: FormFile shows
                        // JsonResultTypes, File shows XmlResultTypes and Regex shows
                        // RegexResultTypes.
                        if (DataParserAction.InputType == DataParserInputTypes.FormFile)
                        {
                            builder.OpenElement(33, "span");
                            builder.AddContent(34, parserParameter.JsonResultTypes);
                            builder.CloseElement();
                        }
                        if (DataParserAction.InputType == DataParserInputTypes.File)
                        {
                            builder.OpenElement(35, "span");
                            builder.AddContent(36, parserParameter.XmlResultTypes);
                            builder.CloseElement();
                        }
                        if (DataParserAction.InputType == DataParserInputTypes.Regex)
                        {
                            builder.OpenElement(37, "span");
                            builder.AddContent(38, parserParameter.RegexResultTypes);
                            builder.CloseElement();
                        }
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    break;

                // For variable input the incoming variable's name comes from GetIncomingFileName,
                // and each parse parameter is listed as an output labelled by its Value.
                case DataParserInputTypes.Variable:
                    builder.OpenElement(39, "div");
                    builder.AddAttribute(40, "class", "row-item");
                    builder.AddMarkupContent(41, "<div class=\"name\">Incoming File</div>");
                    builder.OpenElement(42, "div");
                    builder.AddAttribute(43, "class", "value");
                    // If no cascaded variable matches the input parameter's ID, this row shows an
                    // empty string.
                    builder.AddContent(44, GetIncomingFileName());
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(45, "\n");
                    builder.OpenElement(46, "div");
                    builder.AddAttribute(47, "class", "parse-parameter");
                    builder.AddMarkupContent(48, "<div class=\"header\">Outputs</div>");
                    // Each output item holds an optional constraint block followed by an "Output
                    // Type" row that can extend into a chain of values joined by arrows.
                    foreach (var parserParameter in DataParserAction.ParseParameters)
                    {
                        builder.OpenElement(49, "div");
                        builder.AddAttribute(50, "class", "item");
                        builder.OpenElement(51, "div");
                        builder.AddAttribute(52, "class", "name");
                        // The trailing " :" markup comes right after the value inside the same
                        // name div.
                        builder.AddContent(53, parserParameter.Value);
                        builder.AddMarkupContent(54, " :\n");
                        builder.CloseElement();
                        builder.AddMarkupContent(55, "\n");
                        builder.OpenElement(56, "div");
                        builder.AddAttribute(57, "class", "value column");
                        // The constraint block is skipped when OrConstraint is null or empty, so
                        // outputs without constraints show only the output type row.
                        if (parserParameter.OrConstraint != null && parserParameter.OrConstraint.Count > 0)
                        {
                            builder.OpenElement(58, "div");
                            builder.AddAttribute(59, "class", "mb-2");
                            builder.AddMarkupContent(60, "<div style=\"font-style:italic;font-weight:700;\">Constraint</div>");
                            builder.OpenElement(61, "div");
                            builder.AddAttribute(62, "class", "constraint");
                            builder.OpenComponent<DebugOrConstraintComponent>(63);
                            builder.AddComponentParameter(64, "OrConstraints", parserParameter.OrConstraint);
                            builder.CloseComponent();
                            builder.CloseElement();
                            builder.CloseElement();
                        }

                        builder.OpenElement(65, "div");
                        builder.AddAttribute(66, "class", "operation");
                        builder.AddMarkupContent(67, "<div class=\"left\">Output Type</div>");
                        builder.OpenElement(68, "div");
                        builder.AddAttribute(69, "class", "right");
                        builder.AddContent(70, parserParameter.DataTableResultTypes);
                        builder.CloseElement();
                        // Only Calculation and Row add more arrow-joined values, and any other
                        // result type shows just the type. For example, Row with
                        // DataTableDataRowResults set to Index and IndexOf set to 2 renders "Row
                        // -> Index -> 2".
                        if (parserParameter.DataTableResultTypes == ParserDataTableResultTypes.Calculation)
                        {
                            builder.AddMarkupContent(71, "<div class=\"right\">-></div>");
                            builder.OpenElement(72, "div");
                            builder.AddAttribute(73, "class", "right");
                            builder.AddContent(74, parserParameter.DataTableOperationResults);
                            builder.CloseElement();
                            // With the IsNotNUll operation the chain stops after the operation;
                            // any other operation also shows CalculationColumn.
                            if (parserParameter.DataTableOperationResults != ParserDataTableOperationResults.IsNotNUll)
                            {
                                builder.AddMarkupContent(75, "<div class=\"right\">-></div>");
                                builder.OpenElement(76, "div");
                                builder.AddAttribute(77, "class", "right");
                                builder.AddContent(78, parserParameter.CalculationColumn);
                                builder.CloseElement();
                            }
                        }
                        else if (parserParameter.DataTableResultTypes == ParserDataTableResultTypes.Row)
                        {
                            builder.AddMarkupContent(79, "<div class=\"right\">-></div>");
                            builder.OpenElement(80, "div");
                            builder.AddAttribute(81, "class", "right");
                            builder.AddContent(82, parserParameter.DataTableDataRowResults);
                            builder.CloseElement();
                            // The row index is appended only when the row result is Index, so
                            // other row results stop at two values.
                            if (parserParameter.DataTableDataRowResults == ParserDataTableDataRowResults.Index)
                            {
                                builder.AddMarkupContent(83, "<div class=\"right\">-></div>");
                                builder.OpenElement(84, "div");
                                builder.AddAttribute(85, "class", "right");
                                builder.AddContent(86, parserParameter.IndexOf);
                                builder.CloseElement();
                            }
                        }
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    break;

                // Request-body input reuses the incoming-file lookup, then lists every parse
                // parameter as a name and cast-type pair under "Output Parameters".
                case DataParserInputTypes.RequestBody:
                    builder.OpenElement(87, "div");
                    builder.AddAttribute(88, "class", "row-item");
                    builder.AddMarkupContent(89, "<div class=\"name\">Incoming File</div>");
                    builder.OpenElement(90, "div");
                    builder.AddAttribute(91, "class", "value");
                    builder.AddContent(92, GetIncomingFileName());
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(93, "\n");
                    builder.OpenElement(94, "div");
                    builder.AddAttribute(95, "class", "parse-parameter");
                    builder.AddMarkupContent(96, "<div class=\"header\">Output Parameters</div>");
                    foreach (var parserParameter in DataParserAction.ParseParameters)
                    {
                        builder.OpenElement(97, "div");
                        builder.AddAttribute(98, "class", "item");
                        builder.OpenElement(99, "div");
                        builder.AddAttribute(100, "class", "value");
                        builder.OpenElement(101, "div");
                        builder.AddAttribute(102, "class", "left");
                        builder.AddContent(103, parserParameter.Name);
                        builder.CloseElement();
                        builder.AddMarkupContent(104, "\n");
                        builder.OpenElement(105, "div");
                        builder.AddAttribute(106, "class", "right");
                        // FileCastType is the only detail shown per output here; constraints and
                        // result types are not rendered for this input type.
                        builder.AddContent(107, parserParameter.FileCastType);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                    break;
            }
        }

        /// <summary>
        /// Turns the input parameter's value, treated as a variable ID, into that variable's
        /// display name for the "Incoming File" rows.
        /// </summary>
        private string GetIncomingFileName()
        {
            string result = "";
            // FirstOrDefault takes the first metadata entry whose ID equals InputParameter.Value
            // and gives null when nothing matches. Both IncomingCascadedVariablesMeta and
            // InputParameter must be non-null here.
            ActionVariableMeta meta = DataParserAction.IncomingCascadedVariablesMeta.FirstOrDefault(x => x.ID == DataParserAction.InputParameter.Value);
            // When there is no match the empty string from the initializer is returned, so the row
            // renders blank instead of failing.
            if (meta != null)
            {
                result = meta.Name;
            }

            return result;
        }
    }
}
