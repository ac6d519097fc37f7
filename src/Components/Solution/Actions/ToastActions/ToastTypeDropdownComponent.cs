/*
 * Renders a code-built dropdown over four fixed toast kinds. Picking one stores it in Value and
 * then passes it to the parent through OnValueSelect.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.DropDowns;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ToastActions
{
    /// <summary>Picks the kind of a toast message (success, info, warning or error).</summary>
    public class ToastTypeDropdownComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// One static list is shared by every instance. Each string is both the text shown and the
        /// value handed on.
        /// </summary>
        private static readonly List<string> ToastTypes = new() { "Success", "Info", "Warning", "Error" };

        [Parameter] public string Value { get; set; }

        [Parameter] public EventCallback<string> OnValueSelect { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfDropDownList<string, string>>(0);
            builder.AddComponentParameter(1, "DataSource", (IEnumerable<string>)ToastTypes);
            builder.AddComponentParameter(2, "Placeholder", "Toast type");
            builder.AddComponentParameter(3, "Value", Value);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, async (string type) =>
            {
                // Value is set before the callback runs, so the component holds the new kind even
                // if the parent never passes it back as a parameter.
                Value = type;
                await OnValueSelect.InvokeAsync(type);
            }));
            builder.CloseComponent();
        }
    }
}
