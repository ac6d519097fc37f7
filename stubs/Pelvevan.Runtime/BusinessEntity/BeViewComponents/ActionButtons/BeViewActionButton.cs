// Stand-in for the Pelvevan runtime's button that runs a copy action of a business entity,
// which this project does not contain. It shows the copy action it was given.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.EditModel.CopyAction;

namespace Pelvevan.Blazor.Components.BusinessEntity.BeViewComponents.ActionButtons;

public class BeViewActionButton : ComponentBase
{
    [Parameter] public CopyActionEditModel CopyAction { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "btn btn-sm btn-outline-primary me-1 pelvevan-runtime-standin");
        builder.AddAttribute(3, "data-standin", nameof(BeViewActionButton));
        builder.AddAttribute(4, "disabled", true);
        builder.AddContent(5, CopyAction?.Name ?? "(copy action)");
        builder.CloseElement();
    }
}
