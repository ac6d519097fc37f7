/*
 * Code-behind for a card list view that re-renders only when the card editor service selects or
 * deselects the card control it was given. Handlers for the service's two events are attached on
 * each parameter set and detached in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;
using Pelvevan.Models.Template;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.Cards.CardsList;
public partial class CardListViewComponent : PelvevanSolutionComponentBase, IDisposable
{
    #region parameters

    [Parameter]
    public int Dept { get; set; }
    [Parameter]
    public ICardControl Control { get; set; } = default!;
    [Inject]
    private ICardEditorService cardES { get; set; } = default!;


    #endregion
    #region lifetime hooks
    /// <summary>
    /// Subscribes on every parameter set, removing any earlier subscription first, so the service
    /// calls these handlers once per event.
    /// </summary>
    protected override void OnParametersSet()
    {
        cardES.OnEditCardControlSelect -= onSelect;
        cardES.OnEditCardDeselect -= onDeselect;
        cardES.OnEditCardControlSelect += onSelect;
        cardES.OnEditCardDeselect += onDeselect;
    }
    public void Dispose()
    {
        cardES.OnEditCardControlSelect -= onSelect;
        cardES.OnEditCardDeselect -= onDeselect;
    }
    #endregion
    #region state hooking methods
    private void onSelect(Guid id)
    {
        // With a null Control the lifted Guid comparison is false, so nothing re-renders.
        if(id == Control?.ControlId)
        {
            this.InvokeAsync(StateHasChanged);
        }
    }
    private void onDeselect(string id)
    {
        // Deselect delivers the id as a string, so the Guid is compared through its ToString form.
        if (id == this.Control?.ControlId.ToString())
        {
            this.InvokeAsync(StateHasChanged);
        }
    }
    #endregion
}
