using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Template;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Cards.Containers;

/// <summary>
/// Edits a card on a copy of it: its name, business entity, container placeholder, HTML
/// content and style. Save hands the copy to OnCardUpsert (which stores it); Discard drops it.
/// </summary>
public partial class CardEditComponent : PelvevanSolutionComponentBase
{
    [Inject] private ICardEditorService cardEditorService { get; set; } = null!;

    [Parameter] public BeCard SelectedCard { get; set; }

    [Parameter] public EventCallback<BeCard> OnCardUpsert { get; set; }

    [Parameter] public EventCallback<BeCard> OnDiscard { get; set; }

    private BeCard card;
    private BeCard editedFrom;
    private string error;

    protected override void OnParametersSet()
    {
        if (ReferenceEquals(SelectedCard, editedFrom)) return;
        editedFrom = SelectedCard;
        card = SelectedCard == null ? null : cardEditorService.Clone(SelectedCard);
        if (card != null) card.Style ??= new UiStyleBase();
        error = null;
    }

    private async Task Save()
    {
        error = string.IsNullOrWhiteSpace(card.Name) ? "Please enter a name."
            : string.IsNullOrWhiteSpace(card.BusinessEntity) ? "Please select a business entity." : null;
        if (error != null) return;
        await OnCardUpsert.InvokeAsync(card);
    }
}
