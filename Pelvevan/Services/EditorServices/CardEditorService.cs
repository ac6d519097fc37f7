/*
 * Tracks the card control selected in the card editor and the item being dragged, raises deselect
 * and select events as the selection moves, and deep-copies cards through a JSON round trip.
 */
using Newtonsoft.Json;
using Pelvevan.Models.Template;

namespace Pelvevan.Services.EditorServices;

public class CardEditorService : ICardEditorService
{
    private static readonly JsonSerializerSettings CloneSettings = new()
    {
        TypeNameHandling = TypeNameHandling.Auto,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
    };

    public ICardControl EditCard { get; private set; }

    public ICardControl DraggedItem { get; set; }

    public event Action<Guid> OnEditCardControlSelect;

    public event Action<string> OnEditCardDeselect;

    public void SelectEditCard(ICardControl control)
    {
        var previous = EditCard;
        EditCard = control;
        // Deselect fires only when a different control replaces the previous one, and it fires
        // before select. Reselecting the same control raises select again. Selecting null clears
        // EditCard and raises deselect only.
        if (previous != null && !ReferenceEquals(previous, control))
        {
            OnEditCardDeselect?.Invoke(previous.ControlId.ToString());
        }
        // The id is read through its text, so a Guid or a Guid-shaped string both work.
        if (control != null && Guid.TryParse(control.ControlId.ToString(), out var id))
        {
            OnEditCardControlSelect?.Invoke(id);
        }
    }

    public BeCard Clone(BeCard card)
    {
        if (card == null) return null;
        // TypeNameHandling.Auto records concrete types where they differ from the declared ones,
        // so controls held as interfaces come back with their own types. Replace keeps collections
        // built by constructors from being filled twice. Reference loops are skipped.
        return JsonConvert.DeserializeObject<BeCard>(JsonConvert.SerializeObject(card, CloneSettings), CloneSettings);
    }
}
