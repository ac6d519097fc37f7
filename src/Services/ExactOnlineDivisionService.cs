/*
 * Lists the Exact Online divisions that an authorized user can reach, sorted for display.
 * LoadAsync resolves the profile's regional base URL, asks the current-user endpoint for the
 * user's current division, then pages through that division's Divisions endpoint, following each
 * "__next" link. Each request goes through GetAsync, which sends it via the outgoing authorizer
 * and parses the body as JSON. GetData and GetString tolerate responses with or without an outer
 * "d" wrapper.
 */
using System.Text.Json;
using Pelvevan.Models.Authorizations;
using Pelvevan.Services.Authorizations;

namespace Pelvevan.Blazor.Editor.Services;

public sealed class ExactOnlineDivisionService(OutgoingAuthorizationService authorizer)
{
    private readonly OutgoingAuthorizationService authorizer = authorizer;

    public async Task<IReadOnlyList<ExactOnlineDivision>> LoadAsync(
        string solutionId,
        AuthorizationProfile profile,
        string userId,
        CancellationToken cancellationToken = default)
    {
        // Fails before any request when the profile yields no base URL, so nothing is sent to an
        // unknown host.
        if (!ExactOnlineEndpointResolver.TryResolveBaseUrl(profile, out var baseUrl))
        {
            throw new InvalidOperationException("Select an Exact Online OAuth profile with matching regional endpoints.");
        }

        var root = new Uri(baseUrl);
        using var me = await GetAsync(new Uri(root, "api/v1/current/Me?$select=CurrentDivision"), solutionId, profile, userId, cancellationToken);
        var currentDivision = GetCurrentDivision(me.RootElement);
        if (string.IsNullOrWhiteSpace(currentDivision))
        {
            throw new InvalidOperationException("Exact Online did not return a current division.");
        }

        // Only a positive integer passes, so "0", "-5" and "12a" are rejected before the value is
        // put into the URL path.
        if (!int.TryParse(currentDivision, out var divisionNumber) || divisionNumber <= 0)
        {
            throw new InvalidOperationException("Exact Online returned an invalid current division.");
        }

        // Keyed by Code, so a division repeated on a later page replaces the earlier entry instead
        // of appearing twice.
        var divisions = new Dictionary<string, ExactOnlineDivision>();
        var next = new Uri(root, "api/v1/" + Uri.EscapeDataString(currentDivision) + "/system/Divisions?$select=Code,Description");
        for (var page = 0; next != null && page < 100; page++)
        {
            // Also checked on the first page. An absolute "__next" link replaces the root when
            // combined with it, so any link must stay on HTTPS, the same host and port, and under
            // /api/v1/.
            if (next.Scheme != Uri.UriSchemeHttps || next.Host != root.Host || next.Port != root.Port || !next.AbsolutePath.StartsWith("/api/v1/", StringComparison.Ordinal))
            {
                throw new InvalidOperationException("Exact Online returned an unexpected division page URL.");
            }

            using var document = await GetAsync(next, solutionId, profile, userId, cancellationToken);
            var data = GetData(document.RootElement);
            // Accepts either an object holding a "results" array or a bare array.
            var results = data.ValueKind == JsonValueKind.Object && data.TryGetProperty("results", out var items) ? items : data;
            if (results.ValueKind != JsonValueKind.Array)
            {
                throw new InvalidOperationException("Exact Online returned an unexpected division list.");
            }

            foreach (var item in results.EnumerateArray())
            {
                var code = GetString(item, "Code");
                if (!string.IsNullOrWhiteSpace(code))
                {
                    divisions[code] = new ExactOnlineDivision { Code = code, Description = GetString(item, "Description") };
                }
            }

            // When data is a bare array, GetString returns null, so paging stops after that page.
            var nextUrl = GetString(data, "__next");
            next = string.IsNullOrWhiteSpace(nextUrl) ? null : new Uri(root, nextUrl);
        }

        // Still having a link after 100 pages throws instead of returning a partial list.
        if (next != null)
        {
            throw new InvalidOperationException("Exact Online returned too many division pages.");
        }

        // The default string comparer puts divisions with a null Description first.
        return divisions.Values.OrderBy(item => item.Description).ThenBy(item => item.Code).ToList();
    }

    private async Task<JsonDocument> GetAsync(Uri uri, string solutionId, AuthorizationProfile profile, string userId, CancellationToken cancellationToken)
    {
        using var request = new HttpRequestMessage(HttpMethod.Get, uri);
        request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
        using var response = await authorizer.SendAsync(solutionId, profile, userId, request, cancellationToken);
        response.EnsureSuccessStatusCode();
        var mediaType = response.Content.Headers.ContentType?.MediaType;
        // A missing Content-Type is allowed through. Parsing below still rejects a body that is
        // not JSON.
        if (mediaType != null && !mediaType.Equals("application/json", StringComparison.OrdinalIgnoreCase) && !mediaType.EndsWith("+json", StringComparison.OrdinalIgnoreCase))
        {
            throw new InvalidOperationException($"Exact Online returned {mediaType} instead of JSON (HTTP {(int)response.StatusCode}). Check the authorization and API endpoint.");
        }

        await using var stream = await response.Content.ReadAsStreamAsync(cancellationToken);
        try
        {
            return await JsonDocument.ParseAsync(stream, cancellationToken: cancellationToken);
        }
        catch (JsonException exception)
        {
            throw new InvalidOperationException("Exact Online did not return valid JSON. Check the authorization and API endpoint.", exception);
        }
    }

    /// <summary>
    /// Unwraps the OData "d" envelope when it is present. Otherwise returns the element unchanged.
    /// </summary>
    private static JsonElement GetData(JsonElement root) =>
        root.ValueKind == JsonValueKind.Object && root.TryGetProperty("d", out var data) ? data : root;

    private static string GetCurrentDivision(JsonElement root)
    {
        var current = GetData(root);
        if (current.ValueKind == JsonValueKind.Object && current.TryGetProperty("results", out var results))
        {
            current = results;
        }
        if (current.ValueKind == JsonValueKind.Array)
        {
            // An empty array gives a default element, which GetString turns into null, so the
            // caller reports no current division.
            current = current.EnumerateArray().FirstOrDefault();
        }
        return GetString(current, "CurrentDivision");
    }

    /// <summary>
    /// Non-string values are returned as their raw text, so a numeric CurrentDivision 42 becomes
    /// "42". Missing properties, JSON null and non-object elements all give null.
    /// </summary>
    private static string GetString(JsonElement element, string property) =>
        element.ValueKind == JsonValueKind.Object && element.TryGetProperty(property, out var value) && value.ValueKind != JsonValueKind.Null ? value.ToString() : null;
}
