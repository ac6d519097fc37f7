// Stand-in for the Pelvevan runtime's business entity view button (add, edit, save, delete ...),
// which this project does not contain. It shows the mode it was given, so card previews open.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using BeViewButtonMode = Pelvevan.Models.Template.CardButton.BeViewButtonMode;

namespace Pelvevan.Blazor.Components.BusinessEntity.BeViewComponents.ActionButtons;

public class BeViewButton : ComponentBase
{
    [Parameter] public BeViewButtonMode Mode { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "btn btn-sm btn-outline-secondary me-1 pelvevan-runtime-standin");
        builder.AddAttribute(3, "data-standin", nameof(BeViewButton));
        builder.AddAttribute(4, "disabled", true);
        builder.AddContent(5, Mode.ToString());
        builder.CloseElement();
    }
}
