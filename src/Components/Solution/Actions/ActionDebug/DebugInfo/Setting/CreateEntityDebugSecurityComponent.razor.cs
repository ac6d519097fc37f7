/*
 * Shows the debug settings of a create-entity action. It first renders the shared entity-action
 * view, then adds the target business entity name as a name/value row when one is set.
 */
using Pelvevan.Models.Actions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class CreateEntityDebugSecurityComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public CreateEntityAction CreateEntityAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EntityBaseDebugSecurityComponent>(0);
            // The action is passed through the IEntityAction interface under the EntityAction
            // parameter name.
            builder.AddComponentParameter(1, "EntityAction", (IEntityAction)CreateEntityAction);
            builder.CloseComponent();

            // The row is left out when TargetName is null or empty, so no blank label appears.
            if (!string.IsNullOrEmpty(CreateEntityAction.TargetName))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "row-item");
                builder.AddMarkupContent(4, "<div class=\"name\">Target BusinessEntity</div>");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "value");
                builder.AddContent(7, CreateEntityAction.TargetName);
                builder.CloseElement();
                builder.CloseElement();
            }
        }
    }
}
