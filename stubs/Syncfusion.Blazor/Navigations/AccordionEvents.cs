// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// Registers the callers' handlers with the enclosing SfAccordion, which raises them.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Navigations;

public class AccordionEvents : ComponentBase
{
    [CascadingParameter] private SfAccordion Accordion { get; set; }

    [Parameter] public EventCallback<ExpandedEventArgs> Expanded { get; set; }
    [Parameter] public EventCallback<CollapsedEventArgs> Collapsed { get; set; }

    protected override void OnParametersSet() => Accordion?.SetEvents(this);
}
