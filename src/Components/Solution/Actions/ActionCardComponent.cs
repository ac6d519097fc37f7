/*
 * Renders an action as a card by building its render tree directly. A header row holds the
 * action's Name and an ActionValidationStatusComponent given the same action. Below it come the
 * DisplayName and, when not empty, the Description. Nothing renders when Action is null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    /// <summary>A compact card of an action: its kind, name, description and validation state.</summary>
    public class ActionCardComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public IAction Action { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Returning before any element opens leaves the output empty instead of failing on
            // Action.Name.
            if (Action == null) return;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "solution-card-inner");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex align-items-center");
            builder.OpenElement(4, "strong");
            builder.AddAttribute(5, "class", "flex-grow-1");
            builder.AddContent(6, Action.Name);
            builder.CloseElement();
            // The status component receives the same Action instance, inside the header row so it
            // lines up beside the name.
            builder.OpenComponent<ActionValidationStatusComponent>(7);
            builder.AddComponentParameter(8, "Action", Action);
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "th-sm");
            builder.AddContent(11, Action.DisplayName);
            builder.CloseElement();
            // The description block with sequence numbers 12 to 14 exists only when Description is
            // non-empty. Its fixed numbers let the renderer match the block between renders
            // whether or not it was present before.
            if (!string.IsNullOrEmpty(Action.Description))
            {
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "small");
                builder.AddContent(14, Action.Description);
                builder.CloseElement();
            }
            // Closes the outer solution-card-inner div opened first.
            builder.CloseElement();
        }
    }
}
