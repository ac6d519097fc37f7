/*
 * Loads the solution's business entity lists for a dropdown, filtered by business entity whenever
 * parameters arrive, and passes a new choice to ValueChanged for two-way binding.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.BusinessEnitytList;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.GridDashboardComponents.Grid.EditPopups;

/// <summary>
/// Picks a business entity list of the solution by name; with BusinessEntityName only the lists
/// of that business entity are offered.
/// </summary>
public partial class BusinessEntityListDropDownComponent : PelvevanSolutionComponentBase
{
    [Inject] private IBusinessEntityListEditService businessEntityListEditService { get; set; } = null!;

    [Parameter] public string BusinessEntityName { get; set; }

    [Parameter] public string Value { get; set; }

    [Parameter] public EventCallback<string> ValueChanged { get; set; }

    private List<BusinessEntityListEditModel> lists = new();

    protected override void OnParametersSet()
    {
        // Without a solution there is nothing to load, so the list ends up empty.
        var all = Solution == null ? null : businessEntityListEditService.GetList(Solution);
        // A null or empty BusinessEntityName keeps every list; "Order" keeps only lists whose
        // BusinessEntityName equals "Order" exactly.
        lists = all?.Where(x => string.IsNullOrEmpty(BusinessEntityName) || x.BusinessEntityName == BusinessEntityName).ToList() ?? new();
    }

    private async Task SelectList(string value)
    {
        // Picking the current value again raises nothing, so the parent gets no repeated change.
        if (Value == value) return;
        Value = value;
        await ValueChanged.InvokeAsync(value);
    }
}
