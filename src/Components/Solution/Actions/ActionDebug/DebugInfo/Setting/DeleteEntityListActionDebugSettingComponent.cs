/*
 * Renders the debug view of a list delete step, with the shared suppress flags and, when a target
 * business entity is named, a row for it. No identifier is shown, unlike the single-entity delete
 * view.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class DeleteEntityListActionDebugSettingComponent : PelvevanSolutionComponentBase
    {
        [Parameter]
        public DeleteEntityListAction DeleteEntityListAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EntityBaseDebugSecurityComponent>(0);
            builder.AddComponentParameter(1, "EntityAction", (IEntityAction)DeleteEntityListAction);
            builder.CloseComponent();

            // A null or empty TargetName skips the row, so only the flags are shown.
            if (!string.IsNullOrEmpty(DeleteEntityListAction.TargetName))
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "row-item");
                builder.AddMarkupContent(4, "<div class=\"name\">Target BusinessEntity</div>");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "value");
                builder.AddContent(7, DeleteEntityListAction.TargetName);
                builder.CloseElement();
                builder.CloseElement();
            }
        }
    }
}
