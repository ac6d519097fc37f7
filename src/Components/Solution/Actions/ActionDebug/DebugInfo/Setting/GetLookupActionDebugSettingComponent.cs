/*
 * Renders the debug view of a lookup step: the shared suppress flags, then the target business
 * entity row if a target is named.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class GetLookupActionDebugSettingComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public GetLookupAction GetLookupAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EntityBaseDebugSecurityComponent>(0);
            builder.AddComponentParameter(1, "EntityAction", (IEntityAction)GetLookupAction);
            builder.CloseComponent();

            // A null or empty TargetName leaves only the flag row.
            if (!string.IsNullOrEmpty(GetLookupAction.TargetName))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "row-item");
                builder.AddMarkupContent(4, "<div class=\"name\">Target BusinessEntity</div>");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "value");
                builder.AddContent(7, GetLookupAction.TargetName);
                builder.CloseElement();
                builder.CloseElement();
            }
        }
    }
}
