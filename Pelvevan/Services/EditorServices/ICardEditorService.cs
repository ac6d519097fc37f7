using Pelvevan.Models.Template;

namespace Pelvevan.Services.EditorServices;

/// <summary>The state of the card editor of one session: the control being edited and the one being dragged.</summary>
public interface ICardEditorService
{
    /// <summary>The control of the card being edited, or null.</summary>
    ICardControl EditCard { get; }

    /// <summary>The control being dragged in the card editor, or null.</summary>
    ICardControl DraggedItem { get; set; }

    /// <summary>Raised with the ControlId of a control when it becomes the one edited.</summary>
    event Action<Guid> OnEditCardControlSelect;

    /// <summary>Raised with the ControlId (as text) of the control that stops being edited.</summary>
    event Action<string> OnEditCardDeselect;

    /// <summary>Makes the control the one edited (the previous one is deselected).</summary>
    void SelectEditCard(ICardControl control);

    /// <summary>A deep copy of the card, to be edited without touching the saved one.</summary>
    BeCard Clone(BeCard card);
}
