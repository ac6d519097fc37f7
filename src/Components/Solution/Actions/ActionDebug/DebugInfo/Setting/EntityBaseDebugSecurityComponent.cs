/*
 * Renders the two suppress flags shared by entity actions, Suppress Notification and Suppress
 * Error, as icon items in one flex row. The delete, get-entity, get-entity-list and lookup debug
 * views embed it first.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug.DebugInfo.Setting
{
    public class EntityBaseDebugSecurityComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Both flags are read without a null check, so callers must always pass an action.
        /// </summary>
        [Parameter]
        public IEntityAction EntityAction { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row-flex");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "item");
            builder.AddMarkupContent(4, "<div class=\"name\">Suppress Notification</div>");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "value");
            builder.OpenElement(7, "i");
            // True renders a green check-square icon and false a red times-circle icon, both in
            // the Font Awesome "fas" style. The class string keeps a trailing space.
            builder.AddAttribute(8, "class", "fas " + (EntityAction.SuppressNotification ? "fa-check-square text-success" : "fa-times-circle text-danger") + " ");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Adds a newline text node between the two items so they are spaced the same way as in
            // written markup.
            builder.AddMarkupContent(9, "\n");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "item");
            builder.AddMarkupContent(12, "<div class=\"name\">Suppress Error</div>");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "value");
            builder.OpenElement(15, "i");
            // Same true/false icon mapping as for the notification flag, applied to SuppressError.
            builder.AddAttribute(16, "class", "fas " + (EntityAction.SuppressError ? "fa-check-square text-success" : "fa-times-circle text-danger") + " ");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
