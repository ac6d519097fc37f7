/*
 * Lists the cards in the solution's configuration that belong to one business entity and reports a
 * pick through ValueChanged.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Template;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution;

/// <summary>
/// Picks one of the solution's cards made for a business entity; the value is the card's id.
/// </summary>
public partial class CardDropDownComponent : PelvevanSolutionComponentBase
{
    [Inject] private ISolutionService solutionService { get; set; } = null!;

    [Parameter] public string BusinessEntityName { get; set; }

    [Parameter] public string Value { get; set; }

    [Parameter] public EventCallback<string> ValueChanged { get; set; }

    private List<BeCard> cards = new();

    protected override void OnParametersSet()
    {
        var all = Solution is null ? null : solutionService.GetSolutionConfigurations(Solution)?.BusinessEntityCards;
        // An empty BusinessEntityName offers every card. With no solution or no card list, the
        // dropdown has nothing to offer.
        cards = all?.Where(x => string.IsNullOrEmpty(BusinessEntityName) || x.BusinessEntity == BusinessEntityName).ToList() ?? new();
    }

    private async Task SelectCard(string value)
    {
        // Picking the card that is already chosen raises nothing.
        if (Value == value) return;
        Value = value;
        await ValueChanged.InvokeAsync(value);
    }
}
