// Stand-in for Syncfusion Blazor's SfButton and SfFab (Syncfusion.Blazor.Buttons), made for this
// project: plain <button> elements; the attributes a caller adds (e.g. @onclick) go on the button.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Buttons;

public class SfButton : ComponentBase
{
    /// <summary>The button's HTML type ("Button", "Submit", "Reset").</summary>
    [Parameter] public string Type { get; set; } = "Button";
    [Parameter] public string CssClass { get; set; }
    [Parameter] public string IconCss { get; set; }
    [Parameter] public string Title { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddMultipleAttributes(1, HtmlAttributes);
        builder.AddAttribute(2, "type", (Type ?? "button").ToLowerInvariant());
        builder.AddAttribute(3, "class", StandInSupport.Classes("e-control e-btn e-lib", CssClass));
        builder.AddAttribute(4, "title", Title);
        builder.AddAttribute(5, "disabled", Disabled);
        if (!string.IsNullOrEmpty(IconCss))
        {
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", StandInSupport.Classes("e-btn-icon", IconCss, ChildContent != null ? "e-icon-left" : null));
            builder.CloseElement();
        }
        builder.AddContent(8, ChildContent);
        builder.CloseElement();
    }
}

/// <summary>Floating action button fixed to a corner of the window.</summary>
public class SfFab : ComponentBase
{
    [Parameter] public string CssClass { get; set; }
    [Parameter] public string IconCss { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
    /// <summary>
    /// Position is never read, so the button always sits fixed at the bottom right, whereas
    /// Syncfusion's SfFab places itself by Position.
    /// </summary>
    [Parameter] public FabPosition Position { get; set; } = FabPosition.BottomRight;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", StandInSupport.Classes("e-control e-btn e-lib e-fab e-fab-fixed e-fab-bottom e-fab-right", CssClass));
        builder.AddAttribute(3, "style", "position:fixed;bottom:16px;right:16px;z-index:1000;border-radius:50%;min-width:48px;min-height:48px");
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, e => OnClick.InvokeAsync(e)));
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", StandInSupport.Classes("e-btn-icon", IconCss));
        builder.CloseElement();
        builder.CloseElement();
    }
}
