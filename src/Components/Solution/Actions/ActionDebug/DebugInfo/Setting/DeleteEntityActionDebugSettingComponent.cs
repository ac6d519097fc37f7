/*
 * Renders the debug view of a single-entity delete step. It shows the shared suppress-notification
 * and suppress-error flags, then the target business entity when one is named, then the identifier
 * parameter that selects the record.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class DeleteEntityActionDebugSettingComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public DeleteEntityAction DeleteEntityAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The action is passed as an IEntityAction so the shared flag component can read its
            // suppress settings without knowing the concrete action type.
            builder.OpenComponent<EntityBaseDebugSecurityComponent>(0);
            builder.AddComponentParameter(1, "EntityAction", (IEntityAction)DeleteEntityAction);
            builder.CloseComponent();

            // The target row is left out when TargetName is null or empty, so no label appears
            // without a value.
            if (!string.IsNullOrEmpty(DeleteEntityAction.TargetName))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "row-item");
                builder.AddMarkupContent(4, "<div class=\"name\">Target BusinessEntity</div>");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "value");
                builder.AddContent(7, DeleteEntityAction.TargetName);
                builder.CloseElement();
                builder.CloseElement();
            }

            // The identifier viewer always renders, whether or not a target name exists.
            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(8);
            builder.AddComponentParameter(9, "Parameter", DeleteEntityAction.TargetIdentifier);
            builder.AddComponentParameter(10, "ParameterName", "Identifier");
            builder.CloseComponent();
        }
    }
}
