/*
 * Renders one name/value row for a PelvevanParameter: the label, the parameter type and the value
 * in a code element. The file save and e-mail panels give it fixed labels through ParameterName;
 * without one the parameter's own Name shows. A null Parameter renders nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter
{
    /// <summary>
    /// One parameter of the action shown in the debugger's settings tab: its name (ParameterName,
    /// or the parameter's own name), where its value comes from and the value.
    /// </summary>
    public class DebugPelvevanParameterViewerComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public PelvevanParameter Parameter { get; set; }

        [Parameter] public string ParameterName { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Parameter == null) return;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row-item");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "name");
            // An empty or null ParameterName falls back to Parameter.Name; with ParameterName
            // "Folder" the row reads Folder whatever the parameter is called.
            builder.AddContent(4, string.IsNullOrEmpty(ParameterName) ? Parameter.Name : ParameterName);
            builder.CloseElement();
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "value");
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "th-sm me-2");
            builder.AddContent(9, Parameter.ParameterType.ToString());
            builder.CloseElement();
            builder.OpenElement(10, "code");
            // A null or empty value shows "(empty)", so the code box is never blank.
            builder.AddContent(11, string.IsNullOrEmpty(Parameter.Value) ? "(empty)" : Parameter.Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
