namespace Pelvevan.Models.Authorizations;

/// <summary>
/// The address the OAuth 2.0 providers send the user back to after signing in (the redirect URI
/// registered at the provider).
/// </summary>
public static class AuthorizationCallback
{
    /// <summary>The path of the callback, relative to the application's base address.</summary>
    public const string Path = "authorization/callback";

    /// <summary>The absolute callback address for the application at <paramref name="baseUri"/>.</summary>
    public static string GetUri(string baseUri)
    {
        if (string.IsNullOrEmpty(baseUri))
        {
            return "/" + Path;
        }
        return baseUri.TrimEnd('/') + "/" + Path;
    }
}
