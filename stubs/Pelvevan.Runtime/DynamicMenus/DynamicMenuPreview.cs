// Stand-in for the Pelvevan runtime's dynamic menu renderers, which this project does not
// contain: draws the menu it was given (its items and sub items as nested lists), so that the
// editor's menu preview opens.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Components.DynamicMenus;

// The menu model is written with its full name: inside this namespace the short name
// PelvevanDynamicMenu means the child namespace.

public abstract class DynamicMenuPreview : ComponentBase
{
    /// <summary>The menu to draw; the cascaded "DynamicMenu" when no parameter is given.</summary>
    [Parameter] public Pelvevan.Models.PelvevanMenus.PelvevanDynamicMenu Menu { get; set; }

    [CascadingParameter(Name = "DynamicMenu")] public Pelvevan.Models.PelvevanMenus.PelvevanDynamicMenu CascadedMenu { get; set; }

    protected Pelvevan.Models.PelvevanMenus.PelvevanDynamicMenu Shown => Menu ?? CascadedMenu;

    /// <summary>The CSS class of the outer element (which renderer this stands in for).</summary>
    protected abstract string Kind { get; }

    /// <summary>Redraws after the menu was changed in place.</summary>
    public Task ChangeState() => InvokeAsync(StateHasChanged);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var menu = Shown;
        builder.OpenElement(0, "nav");
        builder.AddAttribute(1, "class", "pelvevan-runtime-standin " + Kind);
        builder.AddAttribute(2, "data-standin", GetType().Name);
        if (menu == null)
        {
            builder.AddContent(3, "(no menu)");
        }
        else
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "fw-bold");
            builder.AddContent(6, menu.Name);
            builder.CloseElement();
            BuildItems(builder, 7, menu.Items);
        }
        builder.CloseElement();
    }

    private static void BuildItems(RenderTreeBuilder builder, int sequence, IEnumerable<Pelvevan.Models.PelvevanMenus.PelvevanMenuItem> items)
    {
        builder.OpenRegion(sequence);
        if (items != null && items.Any())
        {
            builder.OpenElement(0, "ul");
            foreach (var item in items)
            {
                builder.OpenElement(1, "li");
                builder.AddAttribute(2, "title", item.Type + (string.IsNullOrEmpty(item.Target) ? "" : " → " + item.Target));
                if (!string.IsNullOrEmpty(item.Icon))
                {
                    builder.OpenElement(3, "i");
                    builder.AddAttribute(4, "class", item.Icon + " me-1");
                    builder.CloseElement();
                }
                builder.AddContent(5, item.Name);
                BuildItems(builder, 6, item.Items);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseRegion();
    }
}
