using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Pelvevan.Services.Authorizations;

/// <summary>
/// The two addresses of an authorization-code sign-in in the popup: the login address (from
/// OutgoingAuthorizationService.CreateLoginTicket) sends the person to the provider; the provider
/// sends them back to the callback, which keeps the tokens and tells the opener the outcome with
/// postMessage({ type: "pelvevan-authorization", outcome }). The host maps them with
/// app.MapPelvevanOutgoingAuthorization().
/// </summary>
public static class OutgoingAuthorizationEndpoints
{
    public const string LoginPath = "pelvevan/authorization/login";
    public const string CallbackPath = "pelvevan/authorization/callback";

    public static IEndpointRouteBuilder MapPelvevanOutgoingAuthorization(this IEndpointRouteBuilder endpoints)
    {
        endpoints.MapGet("/" + LoginPath + "/{ticket}", (string ticket) =>
        {
            var url = OutgoingAuthorizationService.AuthorizationUrl(ticket);
            return url == null ? Outcome("expired") : Results.Redirect(url);
        });

        endpoints.MapGet("/" + CallbackPath, async (HttpContext context) =>
        {
            var query = context.Request.Query;
            if (!string.IsNullOrEmpty(query["error"])) return Outcome(query["error"] == "access_denied" ? "cancelled" : "failed");
            var outcome = await OutgoingAuthorizationService.CompleteAsync(query["state"], query["code"], context.RequestAborted);
            return Outcome(outcome);
        });
        return endpoints;
    }

    /// <summary>The page that reports the outcome to the window that opened the popup, and closes it.</summary>
    private static IResult Outcome(string outcome)
    {
        var value = WebUtility.HtmlEncode(outcome);
        var html = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Authorization</title></head><body>"
                   + $"<p>Authorization: {value}. You can close this window.</p>"
                   + "<script>if (window.opener) { window.opener.postMessage({ type: \"pelvevan-authorization\", outcome: "
                   + System.Text.Json.JsonSerializer.Serialize(outcome)
                   + " }, window.location.origin); } window.close();</script></body></html>";
        return Results.Content(html, "text/html");
    }
}
