// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// A list of MenuItem: the menu bar at the top level, a drop-down inside a MenuItem.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Navigations;

public class MenuItems : ComponentBase
{
    [CascadingParameter] private MenuItem ParentItem { get; set; }

    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "ul");
        if (ParentItem == null)
        {
            builder.AddAttribute(1, "class", "e-menu e-menu-parent");
            builder.AddAttribute(2, "role", "menubar");
            builder.AddAttribute(3, "style", "display:flex;flex-wrap:wrap;list-style:none;margin:0;padding:0;");
        }
        else
        {
            // The first level drops down below its item, deeper levels open to the side.
            var place = ParentItem.Level == 0 ? "top:100%;left:0;" : "top:0;left:100%;";
            builder.AddAttribute(1, "class", "e-ul e-menu-parent");
            builder.AddAttribute(2, "role", "menu");
            builder.AddAttribute(3, "style", "position:absolute;" + place + "z-index:1100;min-width:200px;list-style:none;margin:0;padding:4px 0;"
                + "background:#fff;color:#212529;border:1px solid #dee2e6;box-shadow:0 4px 12px rgba(0,0,0,.15);");
        }
        builder.AddContent(4, ChildContent);
        builder.CloseElement();
    }
}
