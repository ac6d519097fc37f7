namespace Pelvevan.Models.Authorizations;

/// <summary>How calls made with a profile are authorized.</summary>
public enum AuthorizationType
{
    OAuth2,
    Basic,
    Bearer,
    ApiKey,
    /// <summary>OAuth 2.0 client credentials kept by older configurations.</summary>
    OAuthClientCredentials,
    /// <summary>A token issued by the platform's own OpenIddict server.</summary>
    OpenIddictToken,
    Draravik,
}

/// <summary>The provider whose defaults an OAuth 2.0 profile was filled with.</summary>
public enum AuthorizationProvider
{
    Custom,
    Google,
    Microsoft,
    MicrosoftGraph,
    GitHub,
    ExactOnline,
    Atlassian,
    Salesforce,
    Box,
    Dropbox,
    EntraSingleTenant,
    ServiceNow,
    TwitterSpace,
}

/// <summary>
/// Who a profile's authorization belongs to: one connection shared by the application, or one per
/// user. Each has two names with the same value.
/// </summary>
public enum AuthorizationScope
{
    PerApp = 0,
    Application = PerApp,
    PerUser = 1,
    User = PerUser,
}

public enum OAuth2GrantType
{
    AuthorizationCode,
    ClientCredentials,
}

/// <summary>How the client authenticates at the token endpoint.</summary>
public enum OAuth2ClientAuthentication
{
    ClientSecretPost,
    ClientSecretBasic,
    None,
}

/// <summary>Where an API key is sent.</summary>
public enum ApiKeyPlacement
{
    Header,
    QueryParameter,
}
