/*
 * Reloads the solution's business entities each time parameters are set and offers those not
 * disabled. Picking one sets Value, raises ValueChanged with the name, then raises
 * OnEditModelSelect with the matching model.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution;

/// <summary>
/// Picks a business entity of the solution by name and reports the chosen edit model.
/// Entities in DisableItemList cannot be picked (the current value stays shown).
/// </summary>
public partial class BusinessEntityDropDownComponent : PelvevanSolutionComponentBase
{
    [Inject] private IBusinessEntityEditService businessEntityES { get; set; } = null!;

    [Parameter] public string Value { get; set; }

    [Parameter] public EventCallback<string> ValueChanged { get; set; }

    [Parameter] public EventCallback<BusinessEntityEditModel> OnEditModelSelect { get; set; }

    [Parameter] public List<BusinessEntityEditModel> DisableItemList { get; set; }

    [Parameter] public bool Enabled { get; set; } = true;

    private List<BusinessEntityEditModel> entities = new();

    /// <summary>
    /// Matching is by Name. The current Value stays listed even when disabled, and a null
    /// DisableItemList leaves every entity available.
    /// </summary>
    private IEnumerable<BusinessEntityEditModel> AvailableEntities =>
        entities.Where(x => x.Name == Value || DisableItemList == null || !DisableItemList.Any(d => d.Name == x.Name));

    protected override void OnParametersSet()
    {
        entities = Solution is null ? new() : businessEntityES.GetList(Solution) ?? new();
    }

    private async Task SelectBusinessEntity(string value)
    {
        // Picking the current name again raises neither callback.
        if (Value == value) return;
        Value = value;
        await ValueChanged.InvokeAsync(value);
        // A name with no matching entity hands null to OnEditModelSelect.
        await OnEditModelSelect.InvokeAsync(entities.FirstOrDefault(x => x.Name == value));
    }
}
