/*
 * Renders the debug view of an UpdateEntityAction. The shared entity security block comes first,
 * then the target entity name when there is one, then the identifier parameter inside a setting
 * container.
 */
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Parameter;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class UpdateEntityActionDebugSettingComponent : global::PelvevanSolutionComponentBase
    {
        [Microsoft.AspNetCore.Components.Parameter]
        public UpdateEntityAction UpdateEntityAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EntityBaseDebugSecurityComponent>(0);
            // The cast to IEntityAction only changes the static type; the same action object is
            // passed. The list variant passes its action to the same block in the same way.
            builder.AddComponentParameter(1, "EntityAction", (IEntityAction)UpdateEntityAction);
            builder.CloseComponent();

            // The whole row, label included, is omitted when TargetName is null or empty, so no
            // blank Target BusinessEntity entry appears.
            if (!string.IsNullOrEmpty(UpdateEntityAction.TargetName))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "row-item");
                builder.AddMarkupContent(4, "<div class=\"name\">\n            Target BusinessEntity\n        </div>\n        ");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "value");
                builder.AddContent(7, UpdateEntityAction.TargetName);
                builder.CloseElement();
                builder.CloseElement();
            }

            // TargetIdentifier is always rendered, labelled Identifier, even when the target name
            // row above was skipped. The setting div wraps only this one viewer.
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "setting");
            builder.OpenComponent<DebugPelvevanParameterViewerComponent>(10);
            builder.AddComponentParameter(11, "Parameter", UpdateEntityAction.TargetIdentifier);
            builder.AddComponentParameter(12, "ParameterName", "Identifier");
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
