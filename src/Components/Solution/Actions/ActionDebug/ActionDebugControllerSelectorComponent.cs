// Editor part written for this build. The record list that the Pelvevan runtime shows for a
// controller is not part of this project (its controller page is a stand-in), so the record the
// debugged action starts with is chosen by typing its key value.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionDebug
{
    /// <summary>
    /// Picks the record of a business controller that a debugged action receives as a business
    /// entity parameter. OnSbeSelection is raised with the chosen record; the caller keeps its key
    /// property value.
    /// </summary>
    public class ActionDebugControllerSelectorComponent : ComponentBase
    {
        [Parameter] public string ControllerName { get; set; }

        [Parameter] public EventCallback<PelvevanBusinessEntity> OnSbeSelection { get; set; }

        private string keyValue;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex align-items-center");
            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "type", "text");
            builder.AddAttribute(4, "class", "form-control form-control-sm");
            builder.AddAttribute(5, "placeholder", $"Key of a {ControllerName} record");
            builder.AddAttribute(6, "value", keyValue);
            builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Select));
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>An emptied field selects no record: the caller receives an empty key.</summary>
        private Task Select(ChangeEventArgs args)
        {
            keyValue = args.Value?.ToString() ?? string.Empty;
            var selected = new PelvevanBusinessEntity();
            selected.Data.KeyProperty.Value = string.IsNullOrWhiteSpace(keyValue) ? null : keyValue.Trim();
            return OnSbeSelection.InvokeAsync(selected);
        }
    }
}
