// Stand-in base for the Pelvevan runtime's business entity view buttons, which this project does
// not contain: a disabled button that shows what it was given and names its stand-in.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Components.BusinessEntity.BeViewComponents.ActionButtons;

public abstract class RuntimeButton : ComponentBase
{
    /// <summary>The text on the button.</summary>
    protected abstract string Text { get; }

    /// <summary>The Bootstrap outline style of the button.</summary>
    protected virtual string Outline => "btn-outline-primary";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", $"btn btn-sm {Outline} me-1 pelvevan-runtime-standin");
        builder.AddAttribute(3, "data-standin", GetType().Name);
        builder.AddAttribute(4, "disabled", true);
        builder.AddContent(5, Text);
        builder.CloseElement();
    }
}
