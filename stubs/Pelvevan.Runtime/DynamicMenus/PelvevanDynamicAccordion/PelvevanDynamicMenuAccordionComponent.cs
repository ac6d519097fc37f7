// Stand-in for the Pelvevan runtime's accordion menu renderer (see DynamicMenuPreview).
namespace Pelvevan.Blazor.Components.DynamicMenus.PelvevanDynamicAccordion;

public class PelvevanDynamicMenuAccordionComponent : DynamicMenuPreview
{
    protected override string Kind => "pelvevan-dynamic-accordion";
}
