// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Popups), made for this project.
// A footer button of SfDialog, rendered as a plain <button>.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Popups;

public class DialogButton : ComponentBase
{
    [Parameter] public string Content { get; set; }
    [Parameter] public bool IsPrimary { get; set; }
    [Parameter] public bool IsFlat { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var css = "e-control e-btn" + (IsPrimary ? " e-primary" : "") + (IsFlat ? " e-flat" : "")
            + (string.IsNullOrEmpty(CssClass) ? "" : " " + CssClass);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddMultipleAttributes(2, HtmlAttributes);
        builder.AddAttribute(3, "class", css);
        if (OnClick.HasDelegate)
        {
            builder.AddAttribute(4, "onclick", OnClick);
        }
        if (ChildContent != null)
        {
            builder.AddContent(5, ChildContent);
        }
        else
        {
            builder.AddContent(6, Content);
        }
        builder.CloseElement();
    }
}
