using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab;

/// <summary>
/// One property of a business entity's base entity in the properties list: a click selects it,
/// the remove button (after confirmation) takes it out of the business entity.
/// </summary>
public partial class PropertyListRowComponent : PelvevanSolutionComponentBase
{
    [Inject] private IPelvevanJsHandler jsHandler { get; set; } = null!;

    [Parameter] public BaseEntity BaseEntity { get; set; }

    [Parameter] public Property Property { get; set; }

    [Parameter] public Property SelectedProperty { get; set; }

    [Parameter] public bool IsDeleteDisable { get; set; }

    [Parameter] public EventCallback OnPropertySelect { get; set; }

    [Parameter] public EventCallback PropertyListUpdated { get; set; }

    private async Task Remove()
    {
        if (BaseEntity?.Property == null) return;
        if (!await jsHandler.Confirm($"Do you confirm to remove the property {Property.BaseEntityPropertyName} from {BaseEntity.Name}?")) return;
        BaseEntity.Property.Remove(Property);
        await PropertyListUpdated.InvokeAsync();
    }
}
