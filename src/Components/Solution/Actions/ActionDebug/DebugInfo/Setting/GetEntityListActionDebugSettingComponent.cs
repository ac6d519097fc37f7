/*
 * Renders the debug view of a get-entity-list step, with the shared suppress flags and the target
 * business entity row when TargetName is set. No identifier or filter details are rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class GetEntityListActionDebugSettingComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public GetEntityListAction GetEntityListAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EntityBaseDebugSecurityComponent>(0);
            builder.AddComponentParameter(1, "EntityAction", (IEntityAction)GetEntityListAction);
            builder.CloseComponent();

            // The row appears only for a non-empty target name.
            if (!string.IsNullOrEmpty(GetEntityListAction.TargetName))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "row-item");
                builder.AddMarkupContent(4, "<div class=\"name\">Target BusinessEntity</div>");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "value");
                builder.AddContent(7, GetEntityListAction.TargetName);
                builder.CloseElement();
                builder.CloseElement();
            }
        }
    }
}
