namespace Pelvevan.Models.Authorizations;

/// <summary>
/// Finds the Exact Online API address of a profile. Exact Online has one site per region
/// (start.exactonline.nl, .be, .de, .co.uk ...); the profile's OAuth 2.0 endpoints point at the
/// region's site, and the REST API lives on the same host.
/// </summary>
public static class ExactOnlineEndpointResolver
{
    private const string HostPrefix = "start.exactonline.";

    /// <summary>
    /// The base url ("https://start.exactonline.nl") of an Exact Online profile, taken from its
    /// token endpoint; the authorization endpoint, when set, must be on the same site. The site
    /// is an Exact Online site, or any site for a profile made with the Exact Online preset (a
    /// server standing in for Exact Online). False otherwise.
    /// </summary>
    public static bool TryResolveBaseUrl(AuthorizationProfile profile, out string baseUrl)
    {
        baseUrl = null;
        if (profile?.OAuth2 == null || profile.Type is not (AuthorizationType.OAuth2 or AuthorizationType.OAuthClientCredentials))
        {
            return false;
        }
        if (!Uri.TryCreate(profile.OAuth2.TokenEndpoint, UriKind.Absolute, out var token)
            || (token.Scheme != Uri.UriSchemeHttps && token.Scheme != Uri.UriSchemeHttp))
        {
            return false;
        }
        bool exactSite = token.Host.StartsWith(HostPrefix, StringComparison.OrdinalIgnoreCase) && token.Host.Length > HostPrefix.Length;
        if (!exactSite && profile.Provider != AuthorizationProvider.ExactOnline)
        {
            return false;
        }
        if (exactSite && token.Scheme != Uri.UriSchemeHttps)
        {
            return false;
        }
        if (!string.IsNullOrWhiteSpace(profile.OAuth2.AuthorizationEndpoint))
        {
            if (!Uri.TryCreate(profile.OAuth2.AuthorizationEndpoint, UriKind.Absolute, out var authorize)
                || !string.Equals(authorize.GetLeftPart(UriPartial.Authority), token.GetLeftPart(UriPartial.Authority), StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
        }
        baseUrl = token.GetLeftPart(UriPartial.Authority);
        return true;
    }
}
