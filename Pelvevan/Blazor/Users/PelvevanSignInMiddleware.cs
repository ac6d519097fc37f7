using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Pelvevan.BusinessControllers;

namespace Pelvevan.Blazor.Users;

/// <summary>
/// The two addresses that keep a sign-in beyond one circuit:
/// <c>/_pelvevan/signin?ticket=..&amp;returnUrl=..</c> writes the sign-in cookie for the ticket's
/// user, <c>/_pelvevan/signout?returnUrl=..</c> removes it; both then go back to the (local)
/// return address. Added to the host's pipeline by <see cref="Startup"/> through a startup filter.
/// </summary>
public class PelvevanSignInMiddleware
{
    public const string SignInPath = "/_pelvevan/signin";
    public const string SignOutPath = "/_pelvevan/signout";

    private readonly RequestDelegate next;

    public PelvevanSignInMiddleware(RequestDelegate next)
    {
        this.next = next;
    }

    public async Task InvokeAsync(HttpContext context, PelvevanSignInTickets tickets, IAccessControllerNewFacadeFactory facadeFactory)
    {
        if (context.Request.Path.Equals(SignInPath, StringComparison.OrdinalIgnoreCase))
        {
            var userId = tickets.Redeem(context.Request.Query["ticket"]);
            var store = facadeFactory.GetAccessControllerNewFacade(null).Store;
            var user = userId.HasValue ? store.FindUser(userId.Value) : null;
            if (user != null && user.Active)
            {
                var partner = user.PartnerId.HasValue ? store.FindPartner(user.PartnerId.Value) : null;
                var identity = PelvevanAuthenticationStateProvider.BuildIdentity(user, partner, store, CookieAuthenticationDefaults.AuthenticationScheme);
                await context.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, new ClaimsPrincipal(identity));
            }
            context.Response.Redirect(LocalReturnUrl(context));
            return;
        }

        if (context.Request.Path.Equals(SignOutPath, StringComparison.OrdinalIgnoreCase))
        {
            await context.SignOutAsync(CookieAuthenticationDefaults.AuthenticationScheme);
            context.Response.Redirect(LocalReturnUrl(context));
            return;
        }

        await next(context);
    }

    /// <summary>The return address when it stays on this site, else the site's root.</summary>
    private static string LocalReturnUrl(HttpContext context)
    {
        string returnUrl = context.Request.Query["returnUrl"];
        var root = context.Request.PathBase.HasValue ? context.Request.PathBase.Value + "/" : "/";
        if (string.IsNullOrEmpty(returnUrl))
            return root;
        // Only paths on this site: "/x" but not "//host" or "/\host".
        if (returnUrl.StartsWith('/') && !returnUrl.StartsWith("//") && !returnUrl.StartsWith("/\\"))
            return returnUrl;
        return root;
    }
}

/// <summary>Puts <see cref="PelvevanSignInMiddleware"/> at the start of the host's pipeline.</summary>
internal class PelvevanSignInStartupFilter : IStartupFilter
{
    public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
    {
        app.UseMiddleware<PelvevanSignInMiddleware>();
        next(app);
    };
}
