using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Blazor.Editor.Components.Solution.BaseEntityComp;

/// <summary>
/// One property in a base entity's property list: a click selects it; remove (confirmed, not
/// for the primary key) takes it out of the cascaded base entity.
/// </summary>
public partial class BaseEntityPropertyListRowComponent : PelvevanSolutionComponentBase
{
    [Inject] private IPelvevanJsHandler jsHandler { get; set; } = null!;

    [CascadingParameter(Name = "BaseEntityModel")] public BaseEntityEditModel BaseEntityModel { get; set; }

    [Parameter] public Property Property { get; set; }

    [Parameter] public Property SelectedProperty { get; set; }

    [Parameter] public string Uri { get; set; }

    [Parameter] public EventCallback<Property> PropertySelected { get; set; }

    [Parameter] public EventCallback PropertyListUpdated { get; set; }

    private async Task Remove()
    {
        var list = BaseEntityModel?.Properties?.Property;
        if (list == null) return;
        if (!await jsHandler.Confirm($"Do you confirm to remove the property {Property.BaseEntityPropertyName}?")) return;
        list.Remove(Property);
        if (ReferenceEquals(Property, SelectedProperty)) await PropertySelected.InvokeAsync(null);
        await PropertyListUpdated.InvokeAsync();
    }
}
