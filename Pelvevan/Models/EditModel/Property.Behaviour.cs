namespace Pelvevan.Models.EditModel
{
    public partial class Property
    {
        /// <summary>
        /// Raised when the screens showing this property should validate and draw it again (for
        /// example after its data type changed).
        /// </summary>
        public event Action RevalidateRequested;

        /// <summary>Asks every subscribed screen to validate and draw this property again.</summary>
        public void RequestRevalidate() => RevalidateRequested?.Invoke();
    }

    public partial class Input
    {
        /// <summary>Raised when the screens showing this input should validate it again.</summary>
        public event Action RevalidateRequested;

        /// <summary>Asks every subscribed screen to validate this input again.</summary>
        public void RequestRevalidate() => RevalidateRequested?.Invoke();
    }
}
