// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Layouts), made for this project.
namespace Syncfusion.Blazor.Layouts;

/// <summary>SplitterEvents.Expanded/Collapsed: a pane of SfSplitter was expanded or collapsed.</summary>
public class ExpandedEventArgs
{
}
