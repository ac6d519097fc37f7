using Microsoft.AspNetCore.Components.Authorization;

namespace Pelvevan.Blazor.ExtendedServices;

/// <summary>Names the per-user cookies (such as "Preference:{userId}") of the signed-in user.</summary>
public interface IPelvevanCookieService
{
    /// <summary>
    /// The id that keys the user's cookies: the user id claim of the signed-in user or partner,
    /// else its name; "anonymous" for nobody signed in.
    /// </summary>
    string GetUserId(AuthenticationState authenticationState);
}
