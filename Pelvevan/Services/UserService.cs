/*
 * Finds the circuit's signed-in user or partner through PelvevanAuthenticationStateProvider and
 * the CentralStore reached through the facade factory, and wraps them in LoggedInUser and
 * LoggedInPartner. A signed-in partner can switch the circuit to act as another active user. That
 * choice and the built LoggedInUser are kept in fields, so one object serves the circuit until the
 * user changes or signs out. Notifications set on that object are shown as toasts. ImpersonateUser
 * and RegisterNewPelvevanUser clear Errors first and then report their problems there.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Blazor.Users;
using Pelvevan.BusinessControllers;
using Pelvevan.Central;
using Pelvevan.Core;

namespace Pelvevan.Services;

/// <summary>
/// The user side of a circuit: reads the signed-in user and partner from the authentication
/// state (PelvevanAuthenticationStateProvider) and the central registry behind the platform's
/// controllers. Scoped: one per circuit.
/// </summary>
public class UserService : IUserService
{
    private readonly AuthenticationStateProvider authenticationStateProvider;
    private readonly IAccessControllerNewFacadeFactory facadeFactory;
    private readonly ISolutionService solutionService;
    private readonly IServiceProvider serviceProvider;
    /// <summary>
    /// The user chosen by ImpersonateUser; it takes the place of the signed-in user until signing
    /// out clears it.
    /// </summary>
    private CentralUser impersonated;
    /// <summary>
    /// The cached result of GetLoggedInUser, so listeners stay attached to one object.
    /// </summary>
    private LoggedInUser loggedInUser;

    public UserService(AuthenticationStateProvider authenticationStateProvider, IAccessControllerNewFacadeFactory facadeFactory, ISolutionService solutionService, IServiceProvider serviceProvider)
    {
        this.serviceProvider = serviceProvider;
        this.authenticationStateProvider = authenticationStateProvider;
        this.facadeFactory = facadeFactory;
        this.solutionService = solutionService;
    }

    public Errors Errors { get; } = new Errors();

    /// <summary>
    /// Null when the registered provider is of another type, and then every lookup sees no user.
    /// </summary>
    private PelvevanAuthenticationStateProvider Authentication => authenticationStateProvider as PelvevanAuthenticationStateProvider;

    /// <summary>
    /// The store is fetched again on each access, through the facade for the current signed-in
    /// user.
    /// </summary>
    private CentralStore Store => facadeFactory.GetAccessControllerNewFacade(Authentication?.CurrentUser).Store;

    /// <summary>
    /// The same as GetLoggedInUser with no solution name.
    /// </summary>
    public LoggedInUser _loggedInUser => GetLoggedInUser();

    public LoggedInUser GetLoggedInUser(string solutionName = null)
    {
        var signedIn = Authentication?.CurrentUser;
        if (signedIn == null)
        {
            // Signing out clears both fields, so a later sign-in does not inherit an
            // impersonation.
            impersonated = null;
            loggedInUser = null;
            return null;
        }
        var user = impersonated ?? signedIn;
        var store = Store;
        var accessController = AccessControllerOf(store, user);
        // With a solution name, a non-partner user passes only when its access controller's
        // solution matches, or when it has a role with that name, both compared
        // case-insensitively. Partner users skip the check, and a failed check returns null
        // without touching the cache.
        if (!string.IsNullOrEmpty(solutionName) && user.PartnerId == null
            && !string.Equals(accessController?.Solution, solutionName, StringComparison.OrdinalIgnoreCase)
            && !store.GetRoles(user.Id).Contains(solutionName, StringComparer.OrdinalIgnoreCase))
        {
            return null;
        }

        // The same object is kept while the same user is signed in, so notifications set on it
        // reach whoever listens to it.
        if (loggedInUser?.LoggedInUserID != user.Id)
        {
            // IsImpersonated is fixed when the object is built; ImpersonateUser clears the cache
            // so a new object is built here.
            loggedInUser = new LoggedInUser
            {
                LoggedInUserID = user.Id,
                UserName = user.UserName,
                Email = user.Email,
                AccessControllerID = user.AccessControllerId,
                UserControllerID = user.UserControllerId,
                PartnerID = user.PartnerId,
                UserControllerName = NonEmpty(accessController?.SingularName),
                IsImpersonated = impersonated != null,
            };
            // Each new object is subscribed once, so a notification set on it shows as a toast.
            loggedInUser.OnNotification += ShowNotification;
        }
        return loggedInUser;
    }

    /// <summary>
    /// A user without an access controller id gets null here, and then its UserControllerName is
    /// null.
    /// </summary>
    private static CentralAccessController AccessControllerOf(CentralStore store, CentralUser user)
        => user.AccessControllerId.HasValue
            ? store.FindAccessControllers(a => a.Id == user.AccessControllerId.Value).FirstOrDefault()
            : null;

    /// <summary>
    /// Blank names are stored as null, so GetAuthenticationControllerName falls through to the
    /// solution's default.
    /// </summary>
    private static string NonEmpty(string value) => string.IsNullOrWhiteSpace(value) ? null : value;

    public LoggedInPartner GetLoggedInPartner()
    {
        var partner = Authentication?.CurrentPartner;
        if (partner == null) return null;
        // A new object is built on each call; nothing is cached for partners.
        return new LoggedInPartner { PartnerID = partner.Id, Name = partner.Name, CurrentMainPublisherID = partner.MainPublisherId };
    }

    public string GetAuthenticationControllerName()
    {
        var userControllerName = GetLoggedInUser()?.GetUserControllerName();
        if (userControllerName != null) return userControllerName;

        // A partner has no user kind of its own: the solution's default kind is taken.
        var solutionName = solutionService.GetCurrentSolution()?.Configuration?.Name;
        if (solutionName == null) return null;
        // Among the current solution's controllers that have a singular name, the one marked
        // default wins, or else the first the store returns.
        var controllers = Store.FindAccessControllers(a => string.Equals(a.Solution, solutionName, StringComparison.OrdinalIgnoreCase)
                                                          && !string.IsNullOrWhiteSpace(a.SingularName));
        return (controllers.FirstOrDefault(a => a.IsDefault) ?? controllers.FirstOrDefault())?.SingularName;
    }

    public void ImpersonateUser(string userName)
    {
        Errors.Clear();
        // Only a signed-in partner may impersonate another user.
        if (Authentication?.CurrentPartner == null)
        {
            Errors.Add(new Error("Only a signed-in partner can act as another user."));
            return;
        }
        var user = string.IsNullOrWhiteSpace(userName) ? null : Store.FindUser(userName.Trim());
        // Unknown and inactive users are both rejected; the message uses the name as it was given.
        if (user == null || !user.Active)
        {
            Errors.Add(new Error($"User {userName} is not registered."));
            return;
        }
        impersonated = user;
        // Clearing the cache makes the next GetLoggedInUser build the object for the impersonated
        // user.
        loggedInUser = null;
    }

    public bool RegisterNewPelvevanUser(Guid userId, string solutionName, string userName, string password, string email,
        Guid accessControllerId, string languageCode, string firstName, string lastName, string phoneNumber,
        DateTime expirationDate, string userControllerId)
    {
        Errors.Clear();
        try
        {
            var store = Store;
            // The user is added only when the access controller exists.
            if (!store.FindAccessControllers(a => a.Id == accessControllerId).Any())
            {
                Errors.Add(new Error($"Access controller {accessControllerId} of {solutionName} is not registered."));
                return false;
            }
            // LanguageCode and ExpirationDate are set after AddUser, and store.Save persists them.
            var user = store.AddUser(userId, userName, password, email, accessControllerId, null);
            user.LanguageCode = languageCode;
            user.ExpirationDate = expirationDate;
            if (!string.IsNullOrEmpty(userControllerId)) store.LinkUserControllerId(user.Id, userControllerId);
            store.Save();
            return true;
        }
        catch (Exception e) when (e is ArgumentException or InvalidOperationException)
        {
            // Only ArgumentException and InvalidOperationException become errors; any other
            // exception propagates.
            Errors.Add(new Error(e.Message));
            return false;
        }
    }

    public void SetNotification(Notification notification)
    {
        var user = GetLoggedInUser();
        // Without a signed-in user, the toast is shown directly.
        if (user != null) user.SetNotification(notification);
        else ShowNotification(notification);
    }

    /// <summary>Shows a notification as a toast of its kind on this circuit's page.</summary>
    private void ShowNotification(Notification notification)
    {
        if (notification == null) return;
        var toast = serviceProvider.GetService<IToastService>();
        // Without a registered toast service, nothing is shown.
        if (toast == null) return;
        // For example, Title "Saved" and Message "done" give "Saved: done"; an empty title gives
        // the message alone.
        var text = string.IsNullOrEmpty(notification.Title) ? notification.Message : notification.Title + ": " + notification.Message;
        switch (notification.TypeOfNotification)
        {
            case INotification.NotificationType.Success: toast.ShowSuccess(text); break;
            case INotification.NotificationType.Warning: toast.ShowWarning(text); break;
            case INotification.NotificationType.Error: toast.ShowError(text); break;
            // Any other notification type is shown as info.
            default: toast.ShowInfo(text); break;
        }
    }
}
