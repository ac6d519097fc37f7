// Stand-in for Syncfusion Blazor's SfAccordion (Syncfusion.Blazor.Navigations), made for this project.
// A plain-HTML accordion: its items register here so that ExpandMode.Single can collapse the
// others, and expanding or collapsing an item raises AccordionEvents.Expanded/Collapsed.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Navigations;

public class SfAccordion : ComponentBase
{
    private readonly List<AccordionItem> items = new();
    private AccordionEvents events;

    [Parameter] public ExpandMode ExpandMode { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    internal void SetEvents(AccordionEvents value) => events = value;
    internal void AddItem(AccordionItem item) => items.Add(item);
    internal void RemoveItem(AccordionItem item) => items.Remove(item);

    internal async Task ItemExpandedAsync(AccordionItem item)
    {
        if (ExpandMode == ExpandMode.Single)
        {
            foreach (var other in items.Where(x => x != item && x.Expanded).ToList())
            {
                await other.SetExpandedAsync(false);
            }
        }
        if (events != null)
        {
            await events.Expanded.InvokeAsync(new ExpandedEventArgs { Item = item });
        }
    }

    internal Task ItemCollapsedAsync(AccordionItem item) =>
        events?.Collapsed.InvokeAsync(new CollapsedEventArgs { Item = item }) ?? Task.CompletedTask;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "e-control e-accordion");
        builder.OpenComponent<CascadingValue<SfAccordion>>(2);
        builder.AddComponentParameter(3, "Value", this);
        builder.AddComponentParameter(4, "IsFixed", true);
        builder.AddComponentParameter(5, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
