// Stand-in for Syncfusion Blazor's SfSplitButton, DropDownMenuItems, DropDownMenuItem and
// SplitButtonEvents (Syncfusion.Blazor.SplitButtons), made for this project: a plain button with
// an arrow that opens the list of menu items; choosing one raises ItemSelected.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.SplitButtons;

public class SfSplitButton : ComponentBase
{
    [Parameter] public string Content { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    internal SplitButtonEvents Events { get; set; }
    private readonly List<DropDownMenuItem> items = new();
    private bool open;

    internal void Add(DropDownMenuItem item)
    {
        if (items.Contains(item)) return;
        items.Add(item);
        StateHasChanged();
    }

    internal void Remove(DropDownMenuItem item)
    {
        if (items.Remove(item)) StateHasChanged();
    }

    internal void Refresh() => StateHasChanged();

    private async Task Choose(DropDownMenuItem item)
    {
        open = false;
        if (Events != null) await Events.ItemSelected.InvokeAsync(new MenuEventArgs { Item = item });
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<SfSplitButton>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "e-split-btn-wrapper");
        builder.AddAttribute(6, "style", "position:relative;display:inline-flex");
        builder.OpenElement(7, "button");
        builder.AddAttribute(8, "type", "button");
        builder.AddAttribute(9, "class", "e-control e-splitbtn e-btn e-lib");
        // In this stub the main button also opens and closes the menu, as the arrow does. In
        // Syncfusion's SfSplitButton the main button raises the click event and only the arrow
        // opens the popup.
        builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => open = !open));
        builder.AddContent(11, Content);
        builder.CloseElement();
        builder.OpenElement(12, "button");
        builder.AddAttribute(13, "type", "button");
        builder.AddAttribute(14, "class", "e-control e-dropdown-btn e-btn e-lib");
        builder.AddAttribute(15, "aria-haspopup", "true");
        builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => open = !open));
        builder.AddContent(17, "▾");
        builder.CloseElement();
        if (open)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "style", "position:fixed;inset:0;z-index:999");
            builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => open = false));
            builder.CloseElement();
            builder.OpenElement(21, "ul");
            builder.AddAttribute(22, "class", "e-dropdown-popup e-popup-open e-ul");
            builder.AddAttribute(23, "role", "menu");
            builder.AddAttribute(24, "style", "position:absolute;left:0;top:100%;min-width:100%;z-index:1000;background:#fff;border:1px solid #ccc;list-style:none;margin:0;padding:0");
            foreach (var item in items)
            {
                builder.OpenElement(25, "li");
                builder.AddAttribute(26, "class", "e-item");
                builder.AddAttribute(27, "id", item.Id);
                builder.AddAttribute(28, "role", "menuitem");
                builder.AddAttribute(29, "style", "cursor:pointer;padding:4px 12px;white-space:nowrap");
                builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Choose(item)));
                builder.AddContent(31, item.Text);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}

/// <summary>Holds the menu items of a SfSplitButton.</summary>
public class DropDownMenuItems : ComponentBase
{
    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
}

/// <summary>One menu item; it registers with its split button and renders nothing itself.</summary>
public class DropDownMenuItem : ComponentBase, IDisposable
{
    [CascadingParameter] private SfSplitButton Parent { get; set; }
    [Parameter] public string Id { get; set; }
    [Parameter] public string Text { get; set; }

    protected override void OnInitialized() => Parent?.Add(this);

    protected override void OnParametersSet()
    {
        if (Parent != null && initialized) Parent.Refresh();
        initialized = true;
    }

    private bool initialized;

    public void Dispose() => Parent?.Remove(this);
}

/// <summary>Events of a SfSplitButton, registered with the split button it sits in.</summary>
public class SplitButtonEvents : ComponentBase
{
    [CascadingParameter] private SfSplitButton Parent { get; set; }
    [Parameter] public EventCallback<MenuEventArgs> ItemSelected { get; set; }

    protected override void OnInitialized()
    {
        if (Parent != null) Parent.Events = this;
    }
}
