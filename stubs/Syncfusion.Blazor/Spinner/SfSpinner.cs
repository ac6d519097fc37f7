// Stand-in for Syncfusion Blazor's SfSpinner and SpinnerType (Syncfusion.Blazor.Spinner), made
// for this project: a plain CSS-animated spinner with its label, shown while Visible is true.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Spinner;

/// <summary>Look of the spinner (unset: the default look).</summary>
public enum SpinnerType
{
    /// <summary>
    /// Only Bootstrap4 is declared here, while Syncfusion's SpinnerType offers further looks such
    /// as Material and Fabric.
    /// </summary>
    Bootstrap4
}

public class SfSpinner : ComponentBase
{
    [Parameter] public string Label { get; set; }
    [Parameter] public bool Visible { get; set; }
    [Parameter] public string CssClass { get; set; }
    [Parameter] public SpinnerType? Type { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Visible) return;
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", StandInSupport.Classes("e-spinner-pane e-spin-show", Type == SpinnerType.Bootstrap4 ? "e-spin-bootstrap4" : null, CssClass));
        builder.AddAttribute(2, "role", "status");
        builder.AddAttribute(3, "style", "display:flex;flex-direction:column;align-items:center;justify-content:center;gap:6px;padding:8px");
        builder.AddMarkupContent(4, "<style>@keyframes e-spin-rotate{to{transform:rotate(360deg)}}</style>");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "e-spinner-inner");
        builder.AddAttribute(7, "style", "width:32px;height:32px;border:3px solid rgba(0,0,0,.15);border-top-color:currentColor;border-radius:50%;animation:e-spin-rotate .8s linear infinite");
        builder.CloseElement();
        if (!string.IsNullOrEmpty(Label))
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "e-spin-label");
            builder.AddContent(10, Label);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
