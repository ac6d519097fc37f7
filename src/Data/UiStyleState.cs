namespace Pelvevan.Blazor.Editor.Data
{
    /// <summary>
    /// Which sections of the style editor are open, kept for the circuit (scoped) so that they stay
    /// as the user left them when another item is edited. Only the general section starts open.
    /// </summary>
    public class UiStyleState : IUiStyleState
    {
        public bool ShowGeneral { get; set; } = true;
        public bool ShowSizing { get; set; }
        public bool ShowBorder { get; set; }
        public bool ShowSpacing { get; set; }
    }
}
