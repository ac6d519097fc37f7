/*
 * Renders the debug view of an UpdateEntityListAction. It uses the same security block and target
 * name row as the single-entity update view but shows no identifier parameter.
 */
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class UpdateEntityListActionDebugSettingComponent : global::PelvevanSolutionComponentBase
    {
        [Microsoft.AspNetCore.Components.Parameter]
        public UpdateEntityListAction UpdateEntityListAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EntityBaseDebugSecurityComponent>(0);
            // The cast only changes the static type, so the security block receives this list
            // action through the same IEntityAction parameter used by the single-entity view.
            builder.AddComponentParameter(1, "EntityAction", (IEntityAction)UpdateEntityListAction);
            builder.CloseComponent();

            // A null or empty TargetName drops the whole row, so the view may consist of the
            // security block alone.
            if (!string.IsNullOrEmpty(UpdateEntityListAction.TargetName))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "row-item");
                builder.AddMarkupContent(4, "<div class=\"name\">\n            Target BusinessEntity\n        </div>\n        ");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "value");
                builder.AddContent(7, UpdateEntityListAction.TargetName);
                builder.CloseElement();
                builder.CloseElement();
            }
        }
    }
}
