// Stand-in for the Pelvevan runtime's controller page (the engine that runs a configured business
// controller), which this project does not contain. It shows what it was given, so that the
// editor's preview screen opens.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Application;

namespace Pelvevan.Blazor.Components.Pages;

public class PelvevanControllerPage : ComponentBase
{
    [Parameter] public string ControllerName { get; set; }

    [Parameter] public string Operation { get; set; }

    [CascadingParameter(Name = "Solution")] public PelvevanSolution Solution { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pelvevan-runtime-standin border rounded p-3 m-2");
        builder.AddAttribute(2, "data-standin", "PelvevanControllerPage");
        builder.OpenElement(3, "h4");
        builder.AddContent(4, "Controller preview: " + ControllerName);
        builder.CloseElement();
        builder.OpenElement(5, "dl");
        builder.AddAttribute(6, "class", "row mb-0");
        Row(builder, 7, "Solution", Solution?.Configuration?.Name);
        Row(builder, 8, "Controller", ControllerName);
        Row(builder, 9, "Operation", string.IsNullOrEmpty(Operation) ? "(default)" : Operation);
        builder.CloseElement();
        builder.OpenElement(10, "p");
        builder.AddAttribute(11, "class", "text-muted small mb-0");
        builder.AddContent(12, "Stand-in: the Pelvevan runtime that renders controllers is not part of this build.");
        builder.CloseElement();
        builder.CloseElement();
    }

    private static void Row(RenderTreeBuilder builder, int sequence, string label, string value)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "dt");
        builder.AddAttribute(1, "class", "col-3");
        builder.AddContent(2, label);
        builder.CloseElement();
        builder.OpenElement(3, "dd");
        builder.AddAttribute(4, "class", "col-9");
        builder.AddContent(5, value);
        builder.CloseElement();
        builder.CloseRegion();
    }
}
