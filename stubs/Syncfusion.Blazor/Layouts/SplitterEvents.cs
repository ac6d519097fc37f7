// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Layouts), made for this project.
// Registers the callers' handlers with the enclosing SfSplitter (the last SplitterEvents counts),
// whether it sits in SplitterPanes or directly in SfSplitter.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Layouts;

public class SplitterEvents : ComponentBase
{
    [CascadingParameter] private SfSplitter Splitter { get; set; }

    [Parameter] public EventCallback<ExpandedEventArgs> Collapsed { get; set; }
    [Parameter] public EventCallback<ExpandedEventArgs> Expanded { get; set; }

    protected override void OnParametersSet() => Splitter?.SetEvents(this);
}
