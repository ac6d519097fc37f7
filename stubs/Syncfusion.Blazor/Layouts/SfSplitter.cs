// Stand-in for Syncfusion Blazor's SfSplitter (Syncfusion.Blazor.Layouts), made for this project.
// A plain-HTML horizontal splitter: its panes sit side by side, with a split bar between two
// panes; when one of them is Collapsible, the bar's button collapses and expands it and raises
// SplitterEvents.Collapsed/Expanded.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Layouts;

public class SfSplitter : ComponentBase
{
    private readonly List<SplitterPane> panes = new();
    private SplitterEvents events;

    [Parameter] public RenderFragment ChildContent { get; set; }

    internal void SetEvents(SplitterEvents value) => events = value;
    internal void AddPane(SplitterPane pane) => panes.Add(pane);
    internal void RemovePane(SplitterPane pane) => panes.Remove(pane);
    internal SplitterPane Previous(SplitterPane pane)
    {
        var index = panes.IndexOf(pane);
        return index > 0 ? panes[index - 1] : null;
    }

    internal Task PaneToggledAsync(bool collapsed)
    {
        if (events == null)
        {
            return Task.CompletedTask;
        }
        return (collapsed ? events.Collapsed : events.Expanded).InvokeAsync(new ExpandedEventArgs());
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "e-control e-splitter e-splitter-horizontal");
        builder.AddAttribute(2, "style", "display:flex;flex-direction:row;width:100%;height:100%;");
        builder.OpenComponent<CascadingValue<SfSplitter>>(3);
        builder.AddComponentParameter(4, "Value", this);
        builder.AddComponentParameter(5, "IsFixed", true);
        builder.AddComponentParameter(6, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
