// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// Event arguments of SfAccordion's events.
namespace Syncfusion.Blazor.Navigations;

/// <summary>AccordionEvents.Expanded: the item that has been expanded.</summary>
public class ExpandedEventArgs
{
    public AccordionItem Item { get; set; }
}

/// <summary>AccordionEvents.Collapsed: the item that has been collapsed.</summary>
public class CollapsedEventArgs
{
    public AccordionItem Item { get; set; }
}
