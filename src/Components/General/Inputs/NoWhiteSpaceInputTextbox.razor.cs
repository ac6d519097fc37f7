/*
 * Wraps a Syncfusion SfTextBox for text that may not contain spaces. The render tree binds the
 * inner box to Value. After the first render, a JavaScript function named preventSpaceInput
 * receives the element id so that keystrokes are filtered in the browser. Edits flow back through
 * the Value setter, which forwards them to the ValueChanged action.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Inputs;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Pelvevan.Blazor.Editor.Components.General.Inputs
{
    public class NoWhiteSpaceInputTextbox : PelvevanSolutionComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfTextBox>(0);
            builder.AddComponentParameter(1, "ID", "no-space-input");
            builder.AddComponentParameter(2, "Placeholder", PlaceHolder);
            builder.AddComponentParameter(3, "Value", Value);
            // Each edit goes through the Value setter, so typing "ab" over "a" calls
            // ValueChanged("ab") before the new value is stored.
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, (string newValue) => Value = newValue));
            builder.AddComponentParameter(5, "ValueExpression", (Expression<Func<string>>)(() => Value));
            builder.CloseComponent();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Runs once, and the id passed here must match the ID given to the text box above.
                await jsRuntime.InvokeVoidAsync("preventSpaceInput", "no-space-input");
            }
        }
        private string value;

        [Parameter]
        public string Value
        {
            get => value;
            set
            {
                // Null or empty values are stored without notifying ValueChanged, so clearing the
                // box is not reported, and an unchanged value is not reported either.
                if (!string.IsNullOrEmpty(value) && this.value != value)
                {
                    ValueChanged?.Invoke(value);
                }
                this.value = value;
            }
        }
        [Parameter]
        public string PlaceHolder { get; set; }
        [Parameter]
        public Action<string> ValueChanged { get; set; }

        [Inject]
        private IJSRuntime jsRuntime { get; set; }
    }
}
