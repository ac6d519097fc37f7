/*
 * Renders condition groups as one bullet list per group, each condition as "PropertyName Operator
 * PropertyValue", with an "or" separator between consecutive groups. Groups that are null or have
 * no Constraint list are skipped, and a null list renders nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel.CopyAction;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Constraint
{
    /// <summary>
    /// The "or" condition groups of a step in the debugger: each group's conditions as
    /// "property operator value", the groups joined by "or".
    /// </summary>
    public class DebugOrConstraintComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public List<ConstraintsEditModel> OrConstraints { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (OrConstraints == null) return;
            var first = true;
            // Skipped groups never reset first, so with groups [null, A, B] the separator appears
            // only between A and B.
            foreach (var group in OrConstraints.Where(x => x?.Constraint != null))
            {
                // Each group gets its own region, so the loop can reuse sequence numbers 0 to 4
                // for every group without clashes.
                builder.OpenRegion(0);
                if (!first) builder.AddMarkupContent(0, "<div class=\"text-center\"><strong>or</strong></div>");
                first = false;
                builder.OpenElement(1, "ul");
                builder.AddAttribute(2, "class", "mb-1");
                foreach (var constraint in group.Constraint)
                {
                    builder.OpenElement(3, "li");
                    builder.AddContent(4, $"{constraint.PropertyName} {constraint.Operator} {constraint.PropertyValue}");
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseRegion();
            }
        }
    }
}
