using Pelvevan.Core;

namespace Pelvevan.Services;

/// <summary>The signed-in user and partner of the circuit, and the registration of new users.</summary>
public interface IUserService
{
    /// <summary>The signed-in (or impersonated) user; with a solution name, only if the user belongs to it. Null when nobody is signed in.</summary>
    LoggedInUser GetLoggedInUser(string solutionName = null);

    /// <summary>The signed-in user (same as GetLoggedInUser()).</summary>
    LoggedInUser _loggedInUser { get; }

    /// <summary>The signed-in partner, or null.</summary>
    LoggedInPartner GetLoggedInPartner();

    /// <summary>Name of the entity that holds the users who sign in to the current solution (e.g. "User").</summary>
    string GetAuthenticationControllerName();

    /// <summary>A signed-in partner acts as the named user of the registry from now on.</summary>
    void ImpersonateUser(string userName);

    /// <summary>Registers a user in the central registry; false when the registry refuses it.</summary>
    bool RegisterNewPelvevanUser(Guid userId, string solutionName, string userName, string password, string email,
        Guid accessControllerId, string languageCode, string firstName, string lastName, string phoneNumber,
        DateTime expirationDate, string userControllerId);

    /// <summary>Shows a notification to the signed-in user.</summary>
    void SetNotification(Notification notification);
}
