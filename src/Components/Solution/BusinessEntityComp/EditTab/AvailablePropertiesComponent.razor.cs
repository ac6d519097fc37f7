/*
 * Works out which properties of a base entity a business entity's copy of it does not use yet, and
 * appends the ticked ones. OnParametersSet recomputes the list only while the dialog is visible.
 * It matches the base entity by name and the properties by BaseEntityPropertyName. Toggle collects
 * the ticked names, and Add turns them into business entity properties and then closes the dialog.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Services.EditorServices;
using BaseEntityProperty = Pelvevan.Models.EditModel.Property;
using BusinessEntityBaseEntity = Pelvevan.Models.EditModel.BusinessEntity.BaseEntity;
using BusinessEntityProperty = Pelvevan.Models.EditModel.BusinessEntity.Property;

namespace Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab;

/// <summary>
/// Adds properties of a base entity to a business entity: lists the base entity's properties
/// that the business entity does not use yet; the chosen ones are appended in the base entity's
/// order. CloseDialog receives false when the dialog closes.
/// </summary>
public partial class AvailablePropertiesComponent : PelvevanSolutionComponentBase
{
    [Inject] private IBaseEntityEditService baseEntityEditService { get; set; } = null!;

    [Parameter] public BusinessEntityBaseEntity BusinessEntitybaseEntity { get; set; }

    [Parameter] public bool IsVisible { get; set; }

    [Parameter] public EventCallback<bool> CloseDialog { get; set; }

    private List<BaseEntityProperty> available = new();
    private readonly HashSet<string> selected = new();

    protected override void OnParametersSet()
    {
        // Cleared first so that a hidden dialog or missing input shows no properties.
        available = new();
        if (!IsVisible || BusinessEntitybaseEntity == null || Solution == null) return;
        var baseEntity = baseEntityEditService.GetBaseEntityList(Solution)?.FirstOrDefault(x => x.Name == BusinessEntitybaseEntity.Name);
        // A base entity with no property list uses nothing, so every property of the base entity
        // is offered.
        var used = BusinessEntitybaseEntity.Property?.Select(x => x.BaseEntityPropertyName).ToHashSet() ?? new HashSet<string>();
        available = baseEntity?.Properties?.Property?.Where(x => !used.Contains(x.BaseEntityPropertyName)).ToList() ?? new();
    }

    private void Toggle(string name, bool on)
    {
        if (on) selected.Add(name);
        else selected.Remove(name);
    }

    private async Task Add()
    {
        BusinessEntitybaseEntity.Property ??= new();
        // Numbering continues after the current count: with 3 properties, two added ones get
        // OrdinalPosition 4 and 5.
        var position = BusinessEntitybaseEntity.Property.Count;
        // Walks available rather than selected, so added properties keep the base entity's order
        // and ticked names no longer offered are skipped.
        foreach (var property in available.Where(x => selected.Contains(x.BaseEntityPropertyName)))
        {
            var added = BusinessEntityProperty.FromBaseEntityProperty(property);
            added.DataType = property.DataType;
            added.OrdinalPosition = ++position;
            BusinessEntitybaseEntity.Property.Add(added);
        }
        // Cleared so ticks do not carry over to the next time the dialog opens.
        selected.Clear();
        await Close();
    }

    private Task Close() => CloseDialog.InvokeAsync(false);
}
