/*
 * Attaches an authorization profile's credentials to outgoing HTTP requests and keeps the OAuth
 * tokens those requests use. SendAsync calls ApplyAsync, which takes Basic, Bearer and API-key
 * credentials straight from the profile; for OAuth it uses a cached token, and fetches a
 * client-credentials token or refreshes through RequestTokenAsync when that token is missing or
 * near expiry, then retries a 401 once. An interactive sign-in runs in order: CreateLoginTicket
 * stores a ticket with a PKCE verifier, AuthorizationUrl builds the provider address from it, and
 * CompleteAsync redeems the returned code. Tokens and tickets live in static dictionaries shared
 * by every instance, and each token change rewrites the protected file under one gate.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Application;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Services.Authorizations;

/// <summary>
/// Calls outside services with the credentials of a solution's authorization profile: basic,
/// bearer, API key, and OAuth 2.0 (client credentials, or authorization code with PKCE signed in
/// by a person in a popup, see <see cref="OutgoingAuthorizationEndpoints"/>). OAuth tokens are
/// kept per solution, profile and (PerUser) user, protected with ASP.NET Core data protection in
/// {ApplicationPath}/Xml/Authorizations/tokens.dat.
/// </summary>
public class OutgoingAuthorizationService
{
    /// <summary>
    /// One client for all token and API calls. A 60-second timeout surfaces as
    /// TaskCanceledException, which the callers below catch alongside HTTP errors.
    /// </summary>
    internal static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(60) };
    /// <summary>
    /// Keyed by the string from TokenKey. The dictionary is static, so every instance sees the same
    /// tokens, whichever instance stored them.
    /// </summary>
    private static readonly ConcurrentDictionary<string, TokenSet> Tokens = new();
    /// <summary>
    /// Pending sign-ins by ticket id, held in memory only and never written to tokens.dat.
    /// </summary>
    private static readonly ConcurrentDictionary<string, LoginTicket> Tickets = new();
    /// <summary>
    /// Serializes reading and writing tokens.dat across instances. It also guards loadedFrom.
    /// </summary>
    private static readonly SemaphoreSlim FileGate = new(1, 1);
    /// <summary>
    /// The path tokens.dat was last read from or written to. LoadTokens reloads, and clears the
    /// cache, only when TokensPath returns a different path.
    /// </summary>
    private static string loadedFrom;
    /// <summary>
    /// A ticket older than this is refused by AuthorizationUrl and CompleteAsync, and is pruned
    /// when the next ticket is created.
    /// </summary>
    private static readonly TimeSpan TicketLifetime = TimeSpan.FromMinutes(15);
    /// <summary>
    /// A token counts as expired this long before its stated expiry, so it is not sent just as it
    /// runs out.
    /// </summary>
    private static readonly TimeSpan ExpirySlack = TimeSpan.FromSeconds(60);

    /// <summary>
    /// Null when the host registers no data-protection provider. LoadTokens and SaveTokensAsync
    /// then do nothing, and tokens last only for the process.
    /// </summary>
    private readonly IDataProtector protector;

    public OutgoingAuthorizationService(IServiceProvider services)
    {
        protector = services?.GetService<IDataProtectionProvider>()?.CreateProtector("Pelvevan.Services.Authorizations.Tokens");
        // Each new instance calls this, but the file is read only the first time for a given path.
        LoadTokens();
    }

    /// <summary>
    /// Serialized to JSON by property name, as the values of the dictionary saved in tokens.dat.
    /// </summary>
    internal sealed class TokenSet
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTimeOffset? ExpiresAt { get; set; }
        /// <summary>
        /// Example: with expires_in 3600 the token is good until 3540 seconds from issue. With no
        /// ExpiresAt, any non-empty access token counts as good until a call answers 401.
        /// </summary>
        public bool IsUnexpired => !string.IsNullOrEmpty(AccessToken) && (ExpiresAt == null || ExpiresAt > DateTimeOffset.UtcNow + ExpirySlack);
    }

    /// <summary>
    /// Holds everything the callback needs to redeem the code, so the provider only has to echo the
    /// ticket id back as state.
    /// </summary>
    internal sealed class LoginTicket
    {
        public string SolutionId { get; init; }
        public AuthorizationProfile Profile { get; init; }
        public string UserId { get; init; }
        public string ActorKey { get; init; }
        public string RedirectUri { get; init; }
        public string CodeVerifier { get; init; }
        public DateTimeOffset Created { get; init; }
        /// <summary>
        /// The static CompleteAsync has no protector of its own, so it stores the token through the
        /// instance that created the ticket.
        /// </summary>
        public OutgoingAuthorizationService Owner { get; init; }
    }

    /// <summary>
    /// Profiles that do not match here get no 401 retry in SendAsync.
    /// </summary>
    private static bool IsOAuth(AuthorizationProfile profile)
        => profile.Type is AuthorizationType.OAuth2 or AuthorizationType.OAuthClientCredentials or AuthorizationType.Draravik;

    /// <summary>
    /// A client-credentials token is never kept per user, even for a profile whose scope is per
    /// user.
    /// </summary>
    private static bool IsClientCredentials(AuthorizationProfile profile)
        => profile.Type == AuthorizationType.OAuthClientCredentials
           || (profile.Type == AuthorizationType.OAuth2 && profile.OAuth2?.GrantType == OAuth2GrantType.ClientCredentials);

    /// <summary>The key a profile's token is kept under: PerUser profiles per user, the others once for the app.</summary>
    private static string TokenKey(string solutionId, AuthorizationProfile profile, string userId)
    {
        // Example: solution "S1", profile "Crm", a PerUser authorization-code profile, user "u7"
        // gives "s1|crm|user:u7". An app-scoped profile gives "s1|crm|app", and userId is ignored.
        // The whole key is lowercased, and ClearProfileAsync relies on that.
        var perUser = !IsClientCredentials(profile) && profile.Scope is AuthorizationScope.PerUser or AuthorizationScope.User;
        return $"{solutionId}|{profile.ProfileId}|{(perUser ? "user:" + userId : "app")}".ToLowerInvariant();
    }

    public async Task<bool> HasUnexpiredCredentialsAsync(string solutionId, AuthorizationProfile profile, string userId)
    {
        ArgumentNullException.ThrowIfNull(profile);
        // The non-OAuth types only check that the profile holds the needed values; nothing is
        // sent. Any other type falls through to the token cache.
        switch (profile.Type)
        {
            case AuthorizationType.Basic:
                return !string.IsNullOrEmpty(profile.AppCredentials?.Username);
            case AuthorizationType.Bearer:
            case AuthorizationType.OpenIddictToken:
                return !string.IsNullOrEmpty(profile.AppCredentials?.BearerToken);
            case AuthorizationType.ApiKey:
                return !string.IsNullOrEmpty(profile.ApiKey?.Key) && !string.IsNullOrEmpty(profile.AppCredentials?.ApiKeyValue);
        }
        if (Tokens.TryGetValue(TokenKey(solutionId, profile, userId), out var token))
        {
            if (token.IsUnexpired) return true;
            // An expired token with a refresh token counts as usable only if the refresh succeeds
            // now. A failed refresh returns false rather than throwing.
            if (!string.IsNullOrEmpty(token.RefreshToken))
            {
                try
                {
                    // Runs with no cancellation, so a slow token endpoint is bounded only by the
                    // HttpClient timeout.
                    await RefreshAsync(solutionId, profile, userId, token, CancellationToken.None);
                    return true;
                }
                catch (Exception e) when (e is HttpRequestException or AuthorizationRequiredException or JsonException or TaskCanceledException)
                {
                    return false;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Sends the request with the profile's credentials. An OAuth token is fetched (client
    /// credentials) or refreshed when needed; a 401 is retried once with a refreshed token.
    /// Without a usable token an interactive profile throws <see cref="AuthorizationRequiredException"/>.
    /// </summary>
    public async Task<HttpResponseMessage> SendAsync(string solutionId, AuthorizationProfile profile, string userId, HttpRequestMessage request, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(profile);
        ArgumentNullException.ThrowIfNull(request);
        // false: a cached token is reused while it is still unexpired.
        await ApplyAsync(solutionId, profile, userId, request, false, cancellationToken);
        var response = await Http.SendAsync(request, cancellationToken);
        // A 401 is retried only for OAuth types, and only when the body can be sent again (see
        // CanResend).
        if (response.StatusCode == HttpStatusCode.Unauthorized && IsOAuth(profile) && CanResend(request))
        {
            response.Dispose();
            // A request message cannot be sent twice, so the retry goes out as a copy.
            using var retry = await CloneAsync(request);
            // forceNewToken makes ApplyAsync fetch or refresh even though the cached token still
            // looks unexpired. Without a refresh token, an interactive profile throws
            // AuthorizationRequiredException here.
            await ApplyAsync(solutionId, profile, userId, retry, true, cancellationToken);
            return await Http.SendAsync(retry, cancellationToken);
        }
        return response;
    }

    /// <summary>
    /// StringContent and FormUrlEncodedContent derive from ByteArrayContent, so those bodies can be
    /// read again. Streamed content cannot, and such a request gets its first response back, 401
    /// included.
    /// </summary>
    private static bool CanResend(HttpRequestMessage request) => request.Content == null || request.Content is ByteArrayContent;

    private static async Task<HttpRequestMessage> CloneAsync(HttpRequestMessage request)
    {
        var clone = new HttpRequestMessage(request.Method, request.RequestUri) { Version = request.Version };
        // The old Authorization header is left out so ApplyAsync can set the new token.
        foreach (var header in request.Headers.Where(h => h.Key != "Authorization")) clone.Headers.TryAddWithoutValidation(header.Key, header.Value);
        if (request.Content != null)
        {
            var bytes = await request.Content.ReadAsByteArrayAsync();
            clone.Content = new ByteArrayContent(bytes);
            // Copies Content-Type and the other content headers, which the new ByteArrayContent
            // would otherwise lack.
            foreach (var header in request.Content.Headers) clone.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
        }
        return clone;
    }

    private async Task ApplyAsync(string solutionId, AuthorizationProfile profile, string userId, HttpRequestMessage request, bool forceNewToken, CancellationToken cancellationToken)
    {
        switch (profile.Type)
        {
            case AuthorizationType.Basic:
                // Missing username or password become empty strings. Example: "u" and null give
                // "u:" before Base64.
                var basic = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{profile.AppCredentials?.Username}:{profile.AppCredentials?.Password}"));
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", basic);
                return;
            case AuthorizationType.Bearer:
            case AuthorizationType.OpenIddictToken:
                if (string.IsNullOrEmpty(profile.AppCredentials?.BearerToken)) throw new InvalidOperationException($"Profile {profile.Name} has no bearer token.");
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", profile.AppCredentials.BearerToken);
                return;
            case AuthorizationType.ApiKey:
                ApplyApiKey(profile, request);
                return;
        }

        var key = TokenKey(solutionId, profile, userId);
        Tokens.TryGetValue(key, out var token);
        // Fetches a new token when none is cached, when a new one is forced, or when the cached
        // one is within ExpirySlack of expiry.
        if (token == null || forceNewToken || !token.IsUnexpired)
        {
            if (IsClientCredentials(profile))
            {
                token = await RequestTokenAsync(profile, new Dictionary<string, string> { ["grant_type"] = "client_credentials" }, cancellationToken);
                // Client-credentials tokens are fetched again when they expire rather than
                // refreshed, so no refresh token is needed.
                await StoreAsync(key, token);
            }
            else if (!string.IsNullOrEmpty(token?.RefreshToken))
            {
                token = await RefreshAsync(solutionId, profile, userId, token, cancellationToken);
            }
            else
            {
                // An interactive profile with no cached token, or none that can be refreshed,
                // needs a person to sign in again through the popup.
                throw new AuthorizationRequiredException($"Authorization profile {profile.Name} needs to be authorized by signing in.");
            }
        }
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token.AccessToken);
    }

    private static void ApplyApiKey(AuthorizationProfile profile, HttpRequestMessage request)
    {
        var name = profile.ApiKey?.Key;
        var value = profile.AppCredentials?.ApiKeyValue;
        // An empty value is accepted here; only a null value is refused.
        if (string.IsNullOrEmpty(name) || value == null) throw new InvalidOperationException($"Profile {profile.Name} has no API key.");
        if (profile.ApiKey.Placement == ApiKeyPlacement.QueryParameter)
        {
            // Appended to the existing query. Example: "/items?a=1" becomes
            // "/items?a=1&key=value", with the name and value URL-encoded.
            request.RequestUri = new Uri(QueryHelpers.AddQueryString(request.RequestUri!.ToString(), name, value));
        }
        else
        {
            // Removing first replaces a header of that name already on the request instead of
            // adding a second value.
            request.Headers.Remove(name);
            request.Headers.TryAddWithoutValidation(name, value);
        }
    }

    private async Task<TokenSet> RefreshAsync(string solutionId, AuthorizationProfile profile, string userId, TokenSet token, CancellationToken cancellationToken)
    {
        try
        {
            var refreshed = await RequestTokenAsync(profile, new Dictionary<string, string>
            {
                ["grant_type"] = "refresh_token",
                ["refresh_token"] = token.RefreshToken,
            }, cancellationToken);
            // Providers that do not rotate refresh tokens omit refresh_token from the reply, so
            // the old one is kept for the next refresh.
            refreshed.RefreshToken ??= token.RefreshToken;
            await StoreAsync(TokenKey(solutionId, profile, userId), refreshed);
            return refreshed;
        }
        catch (HttpRequestException)
        {
            // A refused refresh (an error status, or no access_token) drops the stored token so
            // later calls ask for sign-in. Other failures, such as a parse error or cancellation,
            // pass through and keep the token.
            await RemoveAsync(TokenKey(solutionId, profile, userId));
            throw new AuthorizationRequiredException($"The authorization of profile {profile.Name} has ended; sign in again.");
        }
    }

    /// <summary>Posts to the profile's token endpoint, with the client authenticated as the profile says.</summary>
    internal static async Task<TokenSet> RequestTokenAsync(AuthorizationProfile profile, Dictionary<string, string> form, CancellationToken cancellationToken)
    {
        var oauth = profile.OAuth2 ?? throw new InvalidOperationException($"Profile {profile.Name} has no OAuth 2.0 settings.");
        if (string.IsNullOrWhiteSpace(oauth.TokenEndpoint)) throw new InvalidOperationException($"Profile {profile.Name} has no token endpoint.");
        // The code exchange sends no scope, since scope went with the authorization request.
        // TryAdd leaves any scope the caller already put in the form.
        if (!string.IsNullOrWhiteSpace(oauth.Scopes) && form["grant_type"] != "authorization_code") form.TryAdd("scope", oauth.Scopes);

        using var request = new HttpRequestMessage(HttpMethod.Post, oauth.TokenEndpoint);
        switch (oauth.ClientAuthentication)
        {
            case OAuth2ClientAuthentication.ClientSecretBasic:
                // Client id and secret are percent-encoded before joining with ":", as OAuth 2.0
                // asks of Basic client authentication.
                var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(Uri.EscapeDataString(oauth.ClientId ?? "") + ":" + Uri.EscapeDataString(oauth.ClientSecret ?? "")));
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", credentials);
                break;
            case OAuth2ClientAuthentication.ClientSecretPost:
                form["client_id"] = oauth.ClientId;
                form["client_secret"] = oauth.ClientSecret;
                break;
            default:
                // Any other client authentication sends only client_id, with no secret.
                form["client_id"] = oauth.ClientId;
                break;
        }
        request.Content = new FormUrlEncodedContent(form);
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

        using var response = await Http.SendAsync(request, cancellationToken);
        var body = await response.Content.ReadAsStringAsync(cancellationToken);
        if (!response.IsSuccessStatusCode)
        {
            // The provider's error body goes into the message. RefreshAsync treats this exception
            // as an ended authorization.
            throw new HttpRequestException($"The token endpoint answered {(int)response.StatusCode}: {body}", null, response.StatusCode);
        }
        // A body that is not JSON throws JsonException here.
        using var json = JsonDocument.Parse(body);
        var root = json.RootElement;
        var accessToken = root.TryGetProperty("access_token", out var a) ? a.GetString() : null;
        if (string.IsNullOrEmpty(accessToken)) throw new HttpRequestException("The token endpoint returned no access_token.");
        DateTimeOffset? expiresAt = null;
        if (root.TryGetProperty("expires_in", out var e))
        {
            // expires_in may arrive as a number or as a numeric string. Zero, negative or
            // unparseable values leave ExpiresAt null.
            var seconds = e.ValueKind == JsonValueKind.Number ? e.GetDouble() : double.TryParse(e.GetString(), out var s) ? s : 0;
            if (seconds > 0) expiresAt = DateTimeOffset.UtcNow.AddSeconds(seconds);
        }
        return new TokenSet
        {
            AccessToken = accessToken,
            RefreshToken = root.TryGetProperty("refresh_token", out var r) ? r.GetString() : null,
            ExpiresAt = expiresAt,
        };
    }

    /// <summary>
    /// Calls the profile's test endpoint without and with credentials. An interactive profile
    /// without a token answers RequiresLogin.
    /// </summary>
    public async Task<AuthorizationTestResult> TestAsync(string solutionId, AuthorizationProfile profile, string userId, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(profile);
        var result = new AuthorizationTestResult();
        var endpoint = profile.Test?.Endpoint;
        if (string.IsNullOrWhiteSpace(endpoint) || !Uri.TryCreate(endpoint, UriKind.Absolute, out var uri))
        {
            result.Message = "Enter an absolute test endpoint to test the profile.";
            return result;
        }
        try
        {
            // Sent straight through Http, so no credentials are attached.
            using (var anonymous = new HttpRequestMessage(HttpMethod.Get, uri))
            using (var response = await Http.SendAsync(anonymous, cancellationToken))
            {
                result.AnonymousStatus = (int)response.StatusCode;
            }

            using var authorized = new HttpRequestMessage(HttpMethod.Get, uri);
            // Goes through SendAsync, so the test uses the same token fetch, refresh and 401 retry
            // as a real call.
            using var authorizedResponse = await SendAsync(solutionId, profile, userId, authorized, cancellationToken);
            result.AuthorizedStatus = (int)authorizedResponse.StatusCode;
            // Example: anonymous 401 and authorized 200 give "Authentication works."; 200 and 200
            // give the second message; any non-2xx authorized status gives the third.
            result.Message = result.AnonymousStatus is 401 or 403 && result.AuthorizedStatus is >= 200 and < 300
                ? "Authentication works."
                : result.AuthorizedStatus is >= 200 and < 300
                    ? $"The test endpoint answered {result.AuthorizedStatus} with credentials, but also {result.AnonymousStatus} without; it does not show that the credentials are checked."
                    : $"The test endpoint answered {result.AuthorizedStatus} with the credentials.";
        }
        catch (AuthorizationRequiredException e)
        {
            // The caller should open the sign-in popup and then test again.
            result.RequiresLogin = true;
            result.Message = e.Message;
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException or InvalidOperationException or JsonException)
        {
            result.Message = "The test failed: " + e.Message;
        }
        return result;
    }

    /// <summary>
    /// Starts a sign-in for an authorization-code profile: the address (under baseUri) the
    /// popup opens; it sends the person to the provider and back to the callback.
    /// </summary>
    public string CreateLoginTicket(string solutionId, AuthorizationProfile profile, string userId, string baseUri, string actorKey)
    {
        ArgumentNullException.ThrowIfNull(profile);
        // Each new ticket first prunes tickets older than TicketLifetime, so abandoned sign-ins do
        // not pile up.
        foreach (var old in Tickets.Where(t => DateTimeOffset.UtcNow - t.Value.Created > TicketLifetime).ToList()) Tickets.TryRemove(old.Key, out _);

        // 32 random bytes, Base64Url-encoded to 43 characters. The id is also the OAuth state
        // value that AuthorizationUrl sends and CompleteAsync looks up.
        var id = WebEncoders.Base64UrlEncode(RandomNumberGenerator.GetBytes(32));
        // A slash is added when baseUri lacks one, so callback and login paths join with exactly
        // one "/".
        var root = baseUri.EndsWith('/') ? baseUri : baseUri + "/";
        Tickets[id] = new LoginTicket
        {
            SolutionId = solutionId,
            Profile = profile,
            UserId = userId,
            ActorKey = actorKey,
            RedirectUri = root + OutgoingAuthorizationEndpoints.CallbackPath,
            CodeVerifier = WebEncoders.Base64UrlEncode(RandomNumberGenerator.GetBytes(32)),
            Created = DateTimeOffset.UtcNow,
            Owner = this,
        };
        return root + OutgoingAuthorizationEndpoints.LoginPath + "/" + id;
    }

    /// <summary>The provider's sign-in address for a ticket (null: unknown or expired ticket).</summary>
    internal static string AuthorizationUrl(string ticketId)
    {
        // The ticket is not removed here, so the login address can be opened again until the
        // ticket is used or expires.
        if (!Tickets.TryGetValue(ticketId, out var ticket) || DateTimeOffset.UtcNow - ticket.Created > TicketLifetime) return null;
        var oauth = ticket.Profile.OAuth2;
        if (string.IsNullOrWhiteSpace(oauth?.AuthorizationEndpoint)) return null;
        var query = new Dictionary<string, string>
        {
            ["response_type"] = "code",
            ["client_id"] = oauth.ClientId,
            ["redirect_uri"] = ticket.RedirectUri,
            ["state"] = ticketId,
        };
        if (!string.IsNullOrWhiteSpace(oauth.Scopes)) query["scope"] = oauth.Scopes;
        if (oauth.UsePkce)
        {
            // S256 challenge: the Base64Url SHA-256 of the ASCII verifier. CompleteAsync sends
            // that verifier back with the code.
            query["code_challenge"] = WebEncoders.Base64UrlEncode(SHA256.HashData(Encoding.ASCII.GetBytes(ticket.CodeVerifier)));
            query["code_challenge_method"] = "S256";
        }
        return QueryHelpers.AddQueryString(oauth.AuthorizationEndpoint, query);
    }

    /// <summary>Trades the code the provider sent back for tokens and keeps them. Returns the outcome.</summary>
    internal static async Task<string> CompleteAsync(string ticketId, string code, CancellationToken cancellationToken)
    {
        // Removing the ticket up front makes the callback single-use: a repeated callback with the
        // same state answers "expired".
        if (string.IsNullOrEmpty(ticketId) || !Tickets.TryRemove(ticketId, out var ticket)) return "expired";
        // An expired ticket is still removed by the TryRemove above before being refused.
        if (DateTimeOffset.UtcNow - ticket.Created > TicketLifetime) return "expired";
        if (string.IsNullOrEmpty(code)) return "failed";
        var form = new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code",
            ["code"] = code,
            ["redirect_uri"] = ticket.RedirectUri,
        };
        if (ticket.Profile.OAuth2?.UsePkce == true) form["code_verifier"] = ticket.CodeVerifier;
        try
        {
            var token = await RequestTokenAsync(ticket.Profile, form, cancellationToken);
            // Stored under the user and profile captured when the ticket was made, not under
            // whoever the callback request comes from.
            await ticket.Owner.StoreAsync(TokenKey(ticket.SolutionId, ticket.Profile, ticket.UserId), token);
            return "success";
        }
        catch (Exception e) when (e is HttpRequestException or JsonException or InvalidOperationException or TaskCanceledException)
        {
            return "failed";
        }
    }

    /// <summary>Forgets every token kept for the profile (all users).</summary>
    public async Task ClearProfileAsync(string solutionId, AuthorizationProfile profile)
    {
        ArgumentNullException.ThrowIfNull(profile);
        // The trailing "|" keeps profile "a" from matching keys of profile "ab". Lowercasing
        // matches the form of TokenKey's keys.
        var prefix = $"{solutionId}|{profile.ProfileId}|".ToLowerInvariant();
        foreach (var key in Tokens.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).ToList()) Tokens.TryRemove(key, out _);
        // Pending sign-ins for the profile are dropped too, so a popup still open answers
        // "expired".
        foreach (var ticket in Tickets.Where(t => t.Value.SolutionId == solutionId && t.Value.Profile.ProfileId == profile.ProfileId).ToList()) Tickets.TryRemove(ticket.Key, out _);
        await SaveTokensAsync();
    }

    /// <summary>Forgets the token the user (or, PerApp, the app) holds for the profile.</summary>
    public Task ResetAsync(string solutionId, AuthorizationProfile profile, string userId)
    {
        ArgumentNullException.ThrowIfNull(profile);
        // For an app-scoped or client-credentials profile this clears the single token shared by
        // all users.
        return RemoveAsync(TokenKey(solutionId, profile, userId));
    }

    private async Task StoreAsync(string key, TokenSet token)
    {
        // Memory is updated first; the whole dictionary is then written to the file, not just this
        // entry.
        Tokens[key] = token;
        await SaveTokensAsync();
    }

    private async Task RemoveAsync(string key)
    {
        Tokens.TryRemove(key, out _);
        await SaveTokensAsync();
    }

    private static string TokensPath()
    {
        var applicationPath = PelvevanApplication.Instance?.Configuration?.ApplicationPath;
        // Null when no application path is configured, and then tokens are neither loaded nor
        // saved.
        return string.IsNullOrWhiteSpace(applicationPath) ? null : Path.Combine(applicationPath, PelvevanApplication.XmlFolderName, "Authorizations", "tokens.dat");
    }

    /// <summary>Reads the kept tokens once per application folder (only with data protection).</summary>
    private void LoadTokens()
    {
        var path = TokensPath();
        if (protector == null || path == null) return;
        // A blocking wait, because this runs from the constructor.
        FileGate.Wait();
        try
        {
            if (loadedFrom == path) return;
            // Set before the read, so a file that fails to decrypt is not tried again for this
            // path.
            loadedFrom = path;
            // A new path discards the tokens read from the previous application folder.
            Tokens.Clear();
            if (!File.Exists(path)) return;
            var json = protector.Unprotect(File.ReadAllText(path));
            foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, TokenSet>>(json) ?? new()) Tokens[pair.Key] = pair.Value;
        }
        catch (CryptographicException)
        {
            // Protected with another key ring: the tokens cannot be read; sign in again.
        }
        finally
        {
            FileGate.Release();
        }
    }

    private async Task SaveTokensAsync()
    {
        var path = TokensPath();
        if (protector == null || path == null) return;
        await FileGate.WaitAsync();
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            // A snapshot of the concurrent dictionary taken under the gate.
            var json = JsonSerializer.Serialize(Tokens.ToDictionary(p => p.Key, p => p.Value));
            await File.WriteAllTextAsync(path, protector.Protect(json));
            // Marks the cache as matching this path, so a later LoadTokens for the same path keeps
            // the in-memory tokens.
            loadedFrom = path;
        }
        finally
        {
            FileGate.Release();
        }
    }
}
