/*
 * Renders the debug view of a get-entity step. It shows the shared suppress flags, the target
 * business entity when one is named, and the identifier parameter only when the step looks up its
 * target by identifier.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class GetEntityDebugSettingComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public GetEntityAction GetEntityAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EntityBaseDebugSecurityComponent>(0);
            builder.AddComponentParameter(1, "EntityAction", (IEntityAction)GetEntityAction);
            builder.CloseComponent();

            // An empty or null TargetName leaves out the target row.
            if (!string.IsNullOrEmpty(GetEntityAction.TargetName))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "row-item");
                builder.AddMarkupContent(4, "<div class=\"name\">Target BusinessEntity</div>");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "value");
                builder.AddContent(7, GetEntityAction.TargetName);
                builder.CloseElement();
                builder.CloseElement();
            }

            // For any TargetType other than Identifier, the identifier viewer is not rendered, so
            // TargetIdentifier is not read.
            if (GetEntityAction.TargetType == TargetType.Identifier)
            {
                builder.OpenComponent<DebugPelvevanParameterViewerComponent>(8);
                builder.AddComponentParameter(9, "Parameter", GetEntityAction.TargetIdentifier);
                builder.AddComponentParameter(10, "ParameterName", "Identifier");
                builder.CloseComponent();
            }
        }
    }
}
