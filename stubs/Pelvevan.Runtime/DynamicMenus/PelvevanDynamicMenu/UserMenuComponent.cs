// Stand-in for the Pelvevan runtime's user menu renderer (see DynamicMenuPreview).
namespace Pelvevan.Blazor.Components.DynamicMenus.PelvevanDynamicMenu;

public class UserMenuComponent : DynamicMenuPreview
{
    protected override string Kind => "pelvevan-user-menu";
}
