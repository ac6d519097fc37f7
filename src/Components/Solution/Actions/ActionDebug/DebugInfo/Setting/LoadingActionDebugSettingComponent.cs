/*
 * Renders the debug view of a loading step, with an "Is Loading" row showing an icon for the flag
 * followed by the loading text parameter, shown through the shared viewer.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class LoadingActionDebugSettingComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public LoadingAction LoadingAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row-item");
            builder.AddMarkupContent(2, "<div class=\"name\">Is Loading</div>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "value");
            builder.OpenElement(5, "i");
            // True shows a green check-square and false a red times-circle, the same icon mapping
            // the entity suppress flags use.
            builder.AddAttribute(6, "class", "fas " + (LoadingAction.IsLoading ? "fa-check-square text-success" : "fa-times-circle text-danger") + " ");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(7, "\n");
            // The loading text viewer is rendered whatever the value of IsLoading.
            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(8);
            builder.AddComponentParameter(9, "Parameter", LoadingAction.LoadingText);
            builder.AddComponentParameter(10, "ParameterName", "Loading Text");
            builder.CloseComponent();
        }
    }
}
