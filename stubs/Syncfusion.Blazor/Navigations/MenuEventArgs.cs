// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
namespace Syncfusion.Blazor.Navigations;

/// <summary>MenuEvents.ItemSelected: the item that was clicked.</summary>
public class MenuEventArgs<TValue>
{
    public TValue Item { get; set; }
}
