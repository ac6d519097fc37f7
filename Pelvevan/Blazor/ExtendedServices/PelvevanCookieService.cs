/*
 * Derives a user id from an authentication state, preferring the NameIdentifier claim, then the
 * identity's name, then AnonymousUserId.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;

namespace Pelvevan.Blazor.ExtendedServices;

public class PelvevanCookieService : IPelvevanCookieService
{
    public const string AnonymousUserId = "anonymous";

    public string GetUserId(AuthenticationState authenticationState)
    {
        var user = authenticationState?.User;
        // A null state, missing identity or unauthenticated user all yield AnonymousUserId.
        if (user?.Identity == null || !user.Identity.IsAuthenticated)
            return AnonymousUserId;

        var id = user.FindFirst(ClaimTypes.NameIdentifier)?.Value;
        if (!string.IsNullOrWhiteSpace(id))
            return id;

        return string.IsNullOrWhiteSpace(user.Identity.Name) ? AnonymousUserId : user.Identity.Name;
    }
}
