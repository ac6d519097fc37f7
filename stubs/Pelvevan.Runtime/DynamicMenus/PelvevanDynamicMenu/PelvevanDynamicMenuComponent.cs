// Stand-in for the Pelvevan runtime's menu bar / menu column renderer (see DynamicMenuPreview).
namespace Pelvevan.Blazor.Components.DynamicMenus.PelvevanDynamicMenu;

public class PelvevanDynamicMenuComponent : DynamicMenuPreview
{
    protected override string Kind => "pelvevan-dynamic-menu";
}
