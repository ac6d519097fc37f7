using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Application;

namespace Pelvevan.Blazor.Components.General;

/// <summary>
/// The logo of the cascaded "Solution" (its PortalLogo, else the application's default logo), or
/// the application's default logo when no solution is cascaded. Nothing shows without a logo.
/// </summary>
public class PelvevanAppLogo : ComponentBase
{
    [CascadingParameter(Name = "Solution")] public PelvevanSolution Solution { get; set; }

    /// <summary>Extra classes for the image.</summary>
    [Parameter] public string CssClass { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var logo = Solution != null
            ? Solution.Configuration?.DefaultLogo
            : PelvevanApplication.Instance?.Configuration?.DefaultLogo;
        if (string.IsNullOrWhiteSpace(logo))
            return;

        builder.OpenElement(0, "img");
        builder.AddAttribute(1, "class", "pelvevan-app-logo img-fluid " + CssClass);
        builder.AddAttribute(2, "src", logo);
        builder.AddAttribute(3, "alt", (Solution?.Configuration?.Name ?? PelvevanApplication.Instance?.Configuration?.Name ?? "") + " logo");
        builder.AddAttribute(4, "style", "max-height:48px;");
        builder.CloseElement();
    }
}
