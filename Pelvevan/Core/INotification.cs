namespace Pelvevan.Core
{
    /// <summary>A message shown to the user as a toast: title, text and kind.</summary>
    public interface INotification
    {
        /// <summary>The kind of a notification (its colour and icon).</summary>
        public enum NotificationType
        {
            Info = 0,
            Information = Info,
            Success,
            Warning,
            Error,
        }

        string Title { get; set; }

        string Message { get; set; }

        NotificationType TypeOfNotification { get; set; }
    }
}
