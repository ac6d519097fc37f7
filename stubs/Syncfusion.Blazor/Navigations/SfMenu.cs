// Stand-in for Syncfusion Blazor's SfMenu (Syncfusion.Blazor.Navigations), made for this project.
// A plain-HTML menu bar built from MenuItems/MenuItem children; a click on an item raises
// MenuEvents.ItemSelected with that item.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Navigations;

/// <summary>What a MenuItem needs from the menu it sits in, whatever the menu's TValue.</summary>
internal interface IMenuOwner
{
    Task ItemSelectedAsync(MenuItem item);
}

public class SfMenu<TValue> : ComponentBase, IMenuOwner
{
    private MenuEvents<TValue> events;

    [Parameter] public RenderFragment ChildContent { get; set; }

    internal void SetEvents(MenuEvents<TValue> value) => events = value;

    Task IMenuOwner.ItemSelectedAsync(MenuItem item)
    {
        if (events == null || item is not TValue value)
        {
            return Task.CompletedTask;
        }
        return events.ItemSelected.InvokeAsync(new MenuEventArgs<TValue> { Item = value });
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "e-menu-wrapper");
        builder.OpenComponent<CascadingValue<SfMenu<TValue>>>(2);
        builder.AddComponentParameter(3, "Value", this);
        builder.AddComponentParameter(4, "IsFixed", true);
        builder.AddComponentParameter(5, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
