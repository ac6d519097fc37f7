// Stand-in for the Pelvevan runtime's button that runs an extended method of a business
// controller, which this project does not contain. It shows the method it was given.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel.Controller;

namespace Pelvevan.Blazor.Components.BusinessEntity.BeViewComponents.ActionButtons;

public class BeViewMethodButton : ComponentBase
{
    [Parameter] public ExtendedMethod ExtendedMethod { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "btn btn-sm btn-outline-primary me-1 pelvevan-runtime-standin");
        builder.AddAttribute(3, "data-standin", nameof(BeViewMethodButton));
        builder.AddAttribute(4, "disabled", true);
        builder.AddContent(5, ExtendedMethod?.Name ?? "(method)");
        builder.CloseElement();
    }
}
