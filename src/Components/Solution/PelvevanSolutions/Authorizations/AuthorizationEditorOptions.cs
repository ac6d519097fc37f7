/*
 * Holds the static choices for the authorization editor and turns a provider choice into preset
 * OAuth 2.0 settings on a profile. ApplyPreset writes the provider onto the profile. For a named
 * provider it swaps in fresh OAuth2 and Test settings filled from a per-provider switch and forces
 * the type to OAuth2. Choosing Custom clears the endpoint, scope and test fields only when the
 * previous provider was not already Custom, so work on an existing custom setup is kept. The
 * option lists pair display text, and for providers an icon, with the enum value each choice
 * stands for.
 */
namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.Authorizations;

using System.Collections.Generic;
using Pelvevan.Models.Authorizations;

public static class AuthorizationEditorOptions
{
    /// <summary>
    /// Assigns the provider before branching, so the profile records the choice even on the Custom
    /// path, which returns without touching the type or any other setting.
    /// </summary>
    public static void ApplyPreset(AuthorizationProfile profile, AuthorizationProvider provider)
    {
        // Captured before the overwrite on the next line, because only this old value tells
        // whether Custom is being newly chosen.
        var previousProvider = profile.Provider;
        profile.Provider = provider;
        // Select Custom to clear inherited defaults; it never changes the stored type.
        if (provider == AuthorizationProvider.Custom)
        {
            // Switching from Custom to Custom clears nothing, so re-selecting Custom keeps
            // endpoints and scopes the user already typed in.
            if (previousProvider != AuthorizationProvider.Custom)
            {
                ClearProviderDefaults(profile);
            }
            return;
        }

        // New instances rather than edits to the existing ones, so a named provider always starts
        // from the class defaults. Any other values the profile held on its old OAuth2 or Test
        // objects are not carried over. A provider with no case below still ends up with these
        // unfilled defaults.
        var oauth = new OAuth2AuthorizationSettings();
        var test = new AuthorizationTestSettings();
        switch (provider)
        {
            case AuthorizationProvider.Google:
                oauth.AuthorizationEndpoint = "https://accounts.google.com/o/oauth2/v2/auth?access_type=offline&prompt=consent";
                oauth.TokenEndpoint = "https://oauth2.googleapis.com/token";
                oauth.Scopes = "openid email profile";
                test.Endpoint = "https://openidconnect.googleapis.com/v1/userinfo";
            break;
            case AuthorizationProvider.Microsoft:
                oauth.AuthorizationEndpoint = "https://login.microsoftonline.com/common/oauth2/v2.0/authorize";
                oauth.TokenEndpoint = "https://login.microsoftonline.com/common/oauth2/v2.0/token";
                oauth.Scopes = "offline_access User.Read";
                test.Endpoint = "https://graph.microsoft.com/v1.0/me";
            break;
            case AuthorizationProvider.GitHub:
                oauth.AuthorizationEndpoint = "https://github.com/login/oauth/authorize";
                oauth.TokenEndpoint = "https://github.com/login/oauth/access_token";
                oauth.Scopes = "read:user";
                test.Endpoint = "https://api.github.com/user";
            break;
            case AuthorizationProvider.ExactOnline:
                oauth.AuthorizationEndpoint = "https://start.exactonline.nl/api/oauth2/auth";
                oauth.TokenEndpoint = "https://start.exactonline.nl/api/oauth2/token";
                // This case leaves Scopes and the other fields at the class defaults; it only
                // turns PKCE off.
                oauth.UsePkce = false;
                test.Endpoint = "https://start.exactonline.nl/api/v1/current/Me";
            break;
            case AuthorizationProvider.Atlassian:
                oauth.AuthorizationEndpoint = "https://auth.atlassian.com/authorize";
                oauth.TokenEndpoint = "https://auth.atlassian.com/oauth/token";
                oauth.Scopes = "read:jira-work read:me offline_access";
            break;
            case AuthorizationProvider.Salesforce:
                oauth.AuthorizationEndpoint = "https://login.salesforce.com/services/oauth2/authorize";
                oauth.TokenEndpoint = "https://login.salesforce.com/services/oauth2/token";
                oauth.Scopes = "api refresh_token id";
            break;
            case AuthorizationProvider.Box:
                oauth.AuthorizationEndpoint = "https://account.box.com/api/oauth2/authorize";
                oauth.TokenEndpoint = "https://api.box.com/oauth2/token";
            break;
            case AuthorizationProvider.Dropbox:
                oauth.AuthorizationEndpoint = "https://www.dropbox.com/oauth2/authorize";
                oauth.TokenEndpoint = "https://api.dropbox.com/oauth2/token";
            break;
            case AuthorizationProvider.EntraSingleTenant:
                oauth.AuthorizationEndpoint = "https://login.microsoftonline.com/organizations/oauth2/v2.0/authorize";
                oauth.TokenEndpoint = "https://login.microsoftonline.com/organizations/oauth2/v2.0/token";
                oauth.Scopes = "offline_access openid profile";
            break;
            case AuthorizationProvider.ServiceNow:
                // These endpoints contain a literal placeholder segment in the host and are stored
                // exactly as written.
                oauth.AuthorizationEndpoint = "https://<instance>.service-now.com/oauth_auth.do";
                oauth.TokenEndpoint = "https://<instance>.service-now.com/oauth_token.do";
            break;
        }

        // Only the named-provider path sets the type; the type and both objects are assigned
        // together after the switch so they stay consistent.
        profile.Type = AuthorizationType.OAuth2;
        profile.OAuth2 = oauth;
        profile.Test = test;
    }

    /// <summary>
    /// Creates the OAuth2 and Test objects when they are null so the field resets cannot throw. It
    /// empties the endpoints, scopes and test endpoint and sets PKCE back to on, which undoes the
    /// one preset that turns it off.
    /// </summary>
    private static void ClearProviderDefaults(AuthorizationProfile profile)
    {
        profile.OAuth2 ??= new();
        profile.OAuth2.AuthorizationEndpoint = string.Empty;
        profile.OAuth2.TokenEndpoint = string.Empty;
        profile.OAuth2.Scopes = string.Empty;
        profile.OAuth2.UsePkce = true;
        profile.Test ??= new();
        profile.Test.Endpoint = string.Empty;
    }

    /// <summary>
    /// Each of these lists is one shared mutable instance created once for the type, so a change
    /// made through any caller is seen by every other caller.
    /// </summary>
    public static List<AuthorizationOption<AuthorizationType>> Types { get; } =
    [
        new() { Text = "OAuth 2.0", Value = AuthorizationType.OAuth2 },
        new() { Text = "Basic authentication", Value = AuthorizationType.Basic },
        new() { Text = "Bearer token", Value = AuthorizationType.Bearer },
        new() { Text = "API key", Value = AuthorizationType.ApiKey }
    ];

    /// <summary>
    /// The display text is the enum member name itself, unlike the other lists.
    /// </summary>
    public static List<AuthorizationOption<AuthorizationScope>> Scopes { get; } =
    [
        new() { Text = "PerApp", Value = AuthorizationScope.PerApp },
        new() { Text = "PerUser", Value = AuthorizationScope.PerUser }
    ];

    /// <summary>
    /// Custom is listed first. An entry carries either an icon CSS class or short icon text with a
    /// background colour, and the Microsoft and Entra entries share one icon class.
    /// </summary>
    public static List<AuthorizationOption<AuthorizationProvider>> Providers { get; } =
    [
        new() { Text = "Custom", Value = AuthorizationProvider.Custom, IconCss = "fas fa-sliders-h" },
        new() { Text = "Google", Value = AuthorizationProvider.Google, IconCss = "fab fa-google" },
        new() { Text = "Microsoft", Value = AuthorizationProvider.Microsoft, IconCss = "fab fa-microsoft" },
        new() { Text = "GitHub", Value = AuthorizationProvider.GitHub, IconCss = "fab fa-github" },
        new() { Text = "Exact Online", Value = AuthorizationProvider.ExactOnline, IconText = "E", IconBackground = "#e52b32" },
        new() { Text = "Atlassian", Value = AuthorizationProvider.Atlassian, IconCss = "fab fa-atlassian" },
        new() { Text = "Salesforce", Value = AuthorizationProvider.Salesforce, IconCss = "fab fa-salesforce" },
        new() { Text = "Box", Value = AuthorizationProvider.Box, IconCss = "fab fa-box" },
        new() { Text = "Dropbox", Value = AuthorizationProvider.Dropbox, IconCss = "fab fa-dropbox" },
        new() { Text = "Microsoft Entra ID", Value = AuthorizationProvider.EntraSingleTenant, IconCss = "fab fa-microsoft" },
        new() { Text = "ServiceNow", Value = AuthorizationProvider.ServiceNow, IconText = "SN", IconBackground = "#81b5a1" }
    ];

    /// <summary>
    /// Besides text and value, each grant carries a description and usage guidance. These are plain
    /// strings; nothing here enforces the scope rule the second entry states.
    /// </summary>
    public static List<AuthorizationOption<OAuth2GrantType>> Grants { get; } =
    [
        new()
        {
            Text = "User sign-in (Authorization Code)",
            Value = OAuth2GrantType.AuthorizationCode,
            Description = "A user signs in on the provider's website and gives your app permission to access their data.",
            UseFor = "Use for Google, Exact Online, or other connections approved by a person. Authorization can belong to each user or be shared by the app."
        },
        new()
        {
            Text = "App-only access (Client Credentials)",
            Value = OAuth2GrantType.ClientCredentials,
            Description = "Your app requests access using its own client ID and secret. No user login page is opened.",
            UseFor = "Use for background jobs and service-to-service calls when the provider supports application permissions. Always PerApp."
        }
    ];

    /// <summary>
    /// The three entries cover sending the secret in the body, sending it in the Authorization
    /// header, or sending no secret at all.
    /// </summary>
    public static List<AuthorizationOption<OAuth2ClientAuthentication>> ClientAuthentication { get; } =
    [
        new()
        {
            Text = "Client secret in request body",
            Value = OAuth2ClientAuthentication.ClientSecretPost,
            Description = "Sends your app's client ID and secret as fields in the token request.",
            UseFor = "Use for Google web apps, Exact Online, or providers that specify client_secret_post."
        },
        new()
        {
            Text = "Client secret via Basic authentication",
            Value = OAuth2ClientAuthentication.ClientSecretBasic,
            Description = "Sends your app's client ID and secret in the Authorization header, not the user's username and password.",
            UseFor = "Use when the provider specifies client_secret_basic. This setting does not change how users sign in."
        },
        new()
        {
            Text = "No client secret (public client)",
            Value = OAuth2ClientAuthentication.None,
            Description = "Identifies your app with its client ID only; no client secret is sent.",
            UseFor = "Use only for an app registered as a public client, such as a mobile or browser app, with Authorization Code and PKCE."
        }
    ];

    /// <summary>
    /// The two choices are where an API key is sent: a request header or a query parameter.
    /// </summary>
    public static List<AuthorizationOption<ApiKeyPlacement>> Placements { get; } =
    [
        new() { Text = "Header", Value = ApiKeyPlacement.Header },
        new() { Text = "Query parameter", Value = ApiKeyPlacement.QueryParameter }
    ];
}
