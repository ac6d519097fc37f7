// Stand-in for Syncfusion Blazor's SfChip, ChipItems, ChipItem and ChipEvents
// (Syncfusion.Blazor.Buttons), made for this project: a plain list of chips; with EnableDelete each
// chip has a delete icon that raises ChipEvents.OnDelete with the chip's text and hides the chip.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Buttons;

public class SfChip : ComponentBase
{
    [Parameter] public string CssClass { get; set; }
    [Parameter] public bool EnableDelete { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

    internal ChipEvents Events { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddMultipleAttributes(1, HtmlAttributes);
        builder.AddAttribute(2, "class", StandInSupport.Classes("e-control e-chip-list e-lib", EnableDelete ? "e-chip-deletable" : null, CssClass));
        builder.AddAttribute(3, "style", "display:flex;flex-wrap:wrap;gap:4px");
        builder.OpenComponent<CascadingValue<SfChip>>(4);
        builder.AddComponentParameter(5, "Value", this);
        builder.AddComponentParameter(6, "IsFixed", true);
        builder.AddComponentParameter(7, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.CloseElement();
    }
}

/// <summary>Holds the chips of a SfChip.</summary>
public class ChipItems : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}

/// <summary>One chip.</summary>
public class ChipItem : ComponentBase
{
    [CascadingParameter] private SfChip Parent { get; set; }
    [Parameter] public string Text { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

    private string deletedText;

    protected override void OnParametersSet()
    {
        if (Text != deletedText) deletedText = null;
    }

    private async Task Delete()
    {
        deletedText = Text;
        // The chip is hidden before OnDelete runs, and the arguments carry only Value, so a
        // handler cannot keep it. Syncfusion's ChipEventArgs also has Cancel, which stops the
        // deletion there.
        if (Parent?.Events != null) await Parent.Events.OnDelete.InvokeAsync(new ChipEventArgs { Value = Text });
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (deletedText != null && deletedText == Text) return; // deleted: stays hidden until it shows another text
        builder.OpenElement(0, "div");
        builder.AddMultipleAttributes(1, HtmlAttributes);
        builder.AddAttribute(2, "class", StandInSupport.Classes("e-chip", CssClass));
        builder.AddAttribute(3, "style", StandInSupport.Classes(HtmlAttributes?.GetValueOrDefault("style") as string, "display:inline-flex;align-items:center;border:1px solid #ccc;border-radius:12px;padding:0 8px"));
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "e-chip-text");
        builder.AddContent(6, Text);
        builder.CloseElement();
        if (Parent?.EnableDelete == true)
        {
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "e-chip-delete e-dlt-btn");
            builder.AddAttribute(9, "role", "button");
            builder.AddAttribute(10, "title", "Delete");
            builder.AddAttribute(11, "style", "cursor:pointer;margin-left:6px");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Delete));
            builder.AddContent(13, "×");
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}

/// <summary>Events of a SfChip, registered with the chip list it sits in.</summary>
public class ChipEvents : ComponentBase
{
    [CascadingParameter] private SfChip Parent { get; set; }
    [Parameter] public EventCallback<ChipEventArgs> OnDelete { get; set; }

    protected override void OnInitialized()
    {
        if (Parent != null) Parent.Events = this;
    }
}
