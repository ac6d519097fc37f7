using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Pelvevan.Blazor.Editor.Components.Solution.BasementCalls
{
    /// <summary>
    /// A button beside a basement function parameter that fills in a generated value: a new
    /// unique id (GUID), handed to GeneratedParameter.
    /// </summary>
    public class GenerateParameterComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public string ParameterName { get; set; }

        [Parameter] public EventCallback<string> GeneratedParameter { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", "btn btn-sm");
            builder.AddAttribute(3, "title", $"Generate a unique value for {ParameterName}");
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GeneratedParameter.InvokeAsync(Guid.NewGuid().ToString())));
            builder.AddMarkupContent(5, "<i class=\"fas fa-magic\"></i>");
            builder.CloseElement();
        }
    }
}
