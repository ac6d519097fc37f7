// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// One item of SfMenu, and the item type MenuEvents.ItemSelected reports. An item with a Url and no
// sub-items is a link; an item with sub-items (MenuItems in ChildContent) opens them while hovered
// or after a click (touch). Every click raises the menu's ItemSelected; a click on a leaf closes the menu.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Navigations;

public class MenuItem : ComponentBase
{
    private static int generatedIds;
    private string generatedId;
    private bool open;

    [CascadingParameter] private IMenuOwner Menu { get; set; }
    [CascadingParameter] private MenuItem ParentItem { get; set; }

    [Parameter] public string Text { get; set; }
    /// <summary>The item's id; an item declared without one gets a generated "menuitem_N".</summary>
    [Parameter] public string Id { get; set; }
    [Parameter] public string Url { get; set; }
    [Parameter] public string IconCss { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }
    /// <summary>
    /// With CaptureUnmatchedValues, any parameter this stub does not declare is collected here and
    /// written onto the li as a plain HTML attribute. Syncfusion MenuItem settings that the stub
    /// lacks, such as Separator or Disabled, therefore change nothing.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

    internal int Level => ParentItem == null ? 0 : ParentItem.Level + 1;

    protected override void OnParametersSet()
    {
        if (string.IsNullOrEmpty(Id))
        {
            generatedId ??= "menuitem_" + Interlocked.Increment(ref generatedIds);
            Id = generatedId;
        }
    }

    private void Close()
    {
        if (open)
        {
            open = false;
            StateHasChanged();
        }
    }

    private async Task ClickAsync()
    {
        if (ChildContent != null)
        {
            open = true;
        }
        else
        {
            for (var item = ParentItem; item != null; item = item.ParentItem)
            {
                item.Close();
            }
        }
        if (Menu != null)
        {
            await Menu.ItemSelectedAsync(this);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var hasSubItems = ChildContent != null;
        builder.OpenElement(0, "li");
        builder.AddMultipleAttributes(1, HtmlAttributes);
        builder.AddAttribute(2, "class", "e-menu-item" + (hasSubItems ? " e-menu-caret-icon" : "") + (open ? " e-selected" : "")
            + (HtmlAttributes != null && HtmlAttributes.TryGetValue("class", out var css) && css != null ? " " + css : ""));
        builder.AddAttribute(3, "role", "menuitem");
        builder.AddAttribute(4, "id", Id);
        builder.AddAttribute(5, "style", "position:relative;white-space:nowrap;");
        if (hasSubItems)
        {
            builder.AddAttribute(6, "aria-haspopup", "true");
            builder.AddAttribute(7, "aria-expanded", open ? "true" : "false");
            builder.AddAttribute(8, "onmouseenter", EventCallback.Factory.Create<MouseEventArgs>(this, () => open = true));
            builder.AddAttribute(9, "onmouseleave", EventCallback.Factory.Create<MouseEventArgs>(this, () => open = false));
        }

        var link = !hasSubItems && !string.IsNullOrEmpty(Url);
        builder.OpenElement(10, link ? "a" : "span");
        builder.AddAttribute(11, "class", "e-menu-text");
        if (link)
        {
            builder.AddAttribute(12, "href", Url);
        }
        builder.AddAttribute(13, "style", "display:flex;align-items:center;gap:6px;padding:6px 12px;cursor:pointer;color:inherit;text-decoration:none;");
        builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickAsync));
        if (!string.IsNullOrEmpty(IconCss))
        {
            builder.OpenElement(15, "span");
            builder.AddAttribute(16, "class", "e-menu-icon " + IconCss);
            builder.CloseElement();
        }
        builder.AddContent(17, Text);
        if (hasSubItems)
        {
            builder.OpenElement(18, "span");
            builder.AddAttribute(19, "class", "e-caret");
            builder.AddContent(20, Level == 0 ? "\u25be" : "\u25b8");
            builder.CloseElement();
        }
        builder.CloseElement();

        if (hasSubItems && open)
        {
            builder.OpenComponent<CascadingValue<MenuItem>>(21);
            builder.AddComponentParameter(22, "Value", this);
            builder.AddComponentParameter(23, "IsFixed", true);
            builder.AddComponentParameter(24, "ChildContent", ChildContent);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }
}
