using Pelvevan.Core;

namespace Pelvevan.Services;

/// <summary>
/// The user signed in on this circuit (or the user a partner impersonates), as the central
/// registry knows it.
/// </summary>
public class LoggedInUser
{
    public Guid LoggedInUserID { get; init; }

    public string UserName { get; init; }

    public string Email { get; init; }

    /// <summary>The access controller (user kind) of the solution the user belongs to.</summary>
    public Guid? AccessControllerID { get; init; }

    /// <summary>The key of the user's row in the solution's own user table.</summary>
    public string UserControllerID { get; init; }

    /// <summary>The partner the user signs in for, when it is a partner login.</summary>
    public Guid? PartnerID { get; init; }

    /// <summary>Name of the entity that holds the solution's users of this kind (e.g. "User").</summary>
    public string UserControllerName { get; init; }

    /// <summary>True when a partner acts as this user.</summary>
    public bool IsImpersonated { get; init; }

    /// <summary>The last notification set for the user.</summary>
    public Notification Notification { get; private set; }

    /// <summary>Raised when a notification is set for the user (the layout shows it).</summary>
    public event Action<Notification> OnNotification;

    public string GetUserControllerName() => UserControllerName;

    public void SetNotification(Notification notification)
    {
        Notification = notification;
        OnNotification?.Invoke(notification);
    }
}
