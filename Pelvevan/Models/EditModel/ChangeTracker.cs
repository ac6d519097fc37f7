namespace Pelvevan.Models.EditModel
{
    /// <summary>
    /// Records whether an edit model (and the models attached below it) changed since the tracker
    /// was attached. Screens subscribe to Changed to redraw and read HasChanges to offer
    /// save/discard.
    /// </summary>
    public interface IChangeTracker
    {
        bool HasChanges { get; }

        /// <summary>Raised after every recorded change.</summary>
        event Action Changed;

        /// <summary>Records a change and raises Changed.</summary>
        void MarkChanged();

        /// <summary>Forgets the recorded changes (after a save or a discard).</summary>
        void Reset();
    }

    /// <inheritdoc />
    public class ChangeTracker : IChangeTracker
    {
        public bool HasChanges { get; private set; }

        public event Action Changed;

        public void MarkChanged()
        {
            HasChanges = true;
            Changed?.Invoke();
        }

        public void Reset()
        {
            HasChanges = false;
            Changed?.Invoke();
        }
    }
}
