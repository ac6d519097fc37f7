/*
 * Validates authorization profile settings and returns readable messages instead of throwing. The
 * collection overload runs the single-profile check on each profile and then adds duplicate-name
 * and duplicate-id messages. The single-profile check covers name and id, then type-specific
 * credentials, with the OAuth types passed to ValidateOAuth2 (which uses CheckEndpoint), and
 * finally the test endpoint. Every helper appends to one shared list, so all problems are reported
 * together rather than stopping at the first.
 */
namespace Pelvevan.Models.Authorizations;

/// <summary>
/// Checks authorization profiles before they are saved or tested. Each check gives a message
/// naming the profile; an empty list means the settings are valid (the credentials themselves are
/// only verified by a test).
/// </summary>
public static class AuthorizationProfileValidation
{
    /// <summary>Every profile's own rules, plus names and ids that must be unique.</summary>
    public static List<string> Validate(SolutionAuthorizations authorizations)
    {
        var errors = new List<string>();
        // A null collection or profile list counts as valid and yields no messages.
        if (authorizations?.Profiles == null)
        {
            return errors;
        }
        foreach (var profile in authorizations.Profiles)
        {
            // forTest is false here, so a missing test endpoint is not an error when saving; a
            // null entry adds "No profile is given."
            errors.AddRange(Validate(profile, false));
        }
        // Names are trimmed and compared case-insensitively, so "Sales " and "sales" collide; each
        // duplicate name is reported once, with the spelling of the group's first profile.
        var duplicateNames = authorizations.Profiles
            .Where(p => !string.IsNullOrWhiteSpace(p?.Name))
            .GroupBy(p => p.Name.Trim(), StringComparer.OrdinalIgnoreCase)
            .Where(g => g.Count() > 1)
            .Select(g => g.Key);
        foreach (var name in duplicateNames)
        {
            errors.Add($"The profile name '{name}' is used more than once.");
        }
        // Ids are compared case-insensitively but not trimmed; the message lists the names of
        // every profile in the group, e.g. 'A', 'B'.
        var duplicateIds = authorizations.Profiles
            .Where(p => !string.IsNullOrWhiteSpace(p?.ProfileId))
            .GroupBy(p => p.ProfileId, StringComparer.OrdinalIgnoreCase)
            .Where(g => g.Count() > 1);
        foreach (var group in duplicateIds)
        {
            errors.Add($"The profiles {string.Join(", ", group.Select(p => $"'{p.Name}'"))} have the same id.");
        }
        return errors;
    }

    /// <summary>
    /// The rules of one profile. With <paramref name="forTest"/>, the test endpoint is required
    /// where a test needs it (Basic, Bearer and API key profiles).
    /// </summary>
    public static List<string> Validate(AuthorizationProfile profile, bool forTest)
    {
        var errors = new List<string>();
        if (profile == null)
        {
            errors.Add("No profile is given.");
            return errors;
        }
        // Falls back to "The profile" when the name is blank, so later messages still read as
        // sentences.
        var label = string.IsNullOrWhiteSpace(profile.Name) ? "The profile" : $"Profile '{profile.Name}'";
        if (string.IsNullOrWhiteSpace(profile.Name))
        {
            errors.Add("A profile needs a name.");
        }
        if (string.IsNullOrWhiteSpace(profile.ProfileId))
        {
            errors.Add($"{label} has no id.");
        }

        // A type without a case below adds no type-specific message.
        switch (profile.Type)
        {
            case AuthorizationType.OAuth2:
            // Both OAuth types share one check; the grant type inside ValidateOAuth2 decides the
            // rules.
            case AuthorizationType.OAuthClientCredentials:
                ValidateOAuth2(profile, label, errors);
                break;
            case AuthorizationType.Basic:
                if (string.IsNullOrWhiteSpace(profile.AppCredentials?.Username))
                {
                    errors.Add($"{label}: enter the user name.");
                }
                // The password uses IsNullOrEmpty, so an all-space password passes, unlike the
                // user name.
                if (string.IsNullOrEmpty(profile.AppCredentials?.Password))
                {
                    errors.Add($"{label}: enter the password.");
                }
                break;
            case AuthorizationType.Bearer:
                var token = profile.AppCredentials?.BearerToken;
                if (string.IsNullOrWhiteSpace(token))
                {
                    errors.Add($"{label}: enter the bearer token.");
                }
                else if (token.TrimStart().StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                {
                    errors.Add($"{label}: enter the token without the Bearer prefix.");
                }
                break;
            case AuthorizationType.ApiKey:
                if (string.IsNullOrWhiteSpace(profile.ApiKey?.Key))
                {
                    errors.Add($"{label}: enter the name of the API key header or query parameter.");
                }
                else if (profile.ApiKey.Key.Any(char.IsWhiteSpace))
                {
                    errors.Add($"{label}: the API key name cannot contain spaces.");
                }
                if (string.IsNullOrEmpty(profile.AppCredentials?.ApiKeyValue))
                {
                    errors.Add($"{label}: enter the API key value.");
                }
                break;
        }

        // A test endpoint that is set is checked even when saving; plain http is allowed here,
        // unlike the OAuth endpoints, which need https.
        var testEndpoint = profile.Test?.Endpoint;
        if (!string.IsNullOrWhiteSpace(testEndpoint))
        {
            if (!IsHttpUrl(testEndpoint))
            {
                errors.Add($"{label}: the test endpoint must be an absolute http(s) URL.");
            }
        }
        else if (forTest && profile.Type is AuthorizationType.Basic or AuthorizationType.Bearer or AuthorizationType.ApiKey)
        {
            errors.Add($"{label}: enter a test endpoint to test this authorization type.");
        }
        return errors;
    }

    private static void ValidateOAuth2(AuthorizationProfile profile, string label, List<string> errors)
    {
        var oauth = profile.OAuth2;
        if (oauth == null)
        {
            errors.Add($"{label}: the OAuth 2.0 settings are missing.");
            // The remaining checks read fields of the settings, so they are skipped when the
            // settings are missing.
            return;
        }
        if (string.IsNullOrWhiteSpace(oauth.ClientId))
        {
            errors.Add($"{label}: enter the client ID.");
        }
        // A secret is needed for every client authentication except None.
        if (oauth.ClientAuthentication != OAuth2ClientAuthentication.None && string.IsNullOrEmpty(oauth.ClientSecret))
        {
            errors.Add($"{label}: enter the client secret, or choose 'No client secret'.");
        }
        CheckEndpoint(oauth.TokenEndpoint, "token endpoint", label, errors);

        // Every other grant type is checked as client credentials.
        if (oauth.GrantType == OAuth2GrantType.AuthorizationCode)
        {
            CheckEndpoint(oauth.AuthorizationEndpoint, "authorization endpoint", label, errors);
            if (oauth.ClientAuthentication == OAuth2ClientAuthentication.None && !oauth.UsePkce)
            {
                errors.Add($"{label}: a public client (no client secret) must use PKCE.");
            }
        }
        else
        {
            if (oauth.ClientAuthentication == OAuth2ClientAuthentication.None)
            {
                errors.Add($"{label}: client credentials need a client secret.");
            }
            if (profile.Scope == AuthorizationScope.PerUser)
            {
                errors.Add($"{label}: client credentials are always PerApp.");
            }
        }
    }

    private static void CheckEndpoint(string endpoint, string name, string label, List<string> errors)
    {
        // The checks run in order, so each endpoint adds at most one message.
        if (string.IsNullOrWhiteSpace(endpoint))
        {
            errors.Add($"{label}: enter the {name}.");
        }
        else if (endpoint.Contains('<') || endpoint.Contains('>'))
        {
            errors.Add($"{label}: replace the placeholder in the {name}.");
        }
        else if (!Uri.TryCreate(endpoint, UriKind.Absolute, out var uri) || uri.Scheme != Uri.UriSchemeHttps)
        {
            errors.Add($"{label}: the {name} must be an absolute https URL.");
        }
    }

    private static bool IsHttpUrl(string value) =>
        Uri.TryCreate(value, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp);
}
