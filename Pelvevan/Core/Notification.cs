namespace Pelvevan.Core
{
    /// <summary>A message for the user (see <see cref="INotification"/>).</summary>
    public class Notification : INotification
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public INotification.NotificationType TypeOfNotification { get; set; } = INotification.NotificationType.Info;
    }
}
