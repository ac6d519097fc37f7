using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Blazor.Models;
using Pelvevan.Blazor.Users;

namespace Pelvevan.Blazor.Components.User;

/// <summary>
/// The signed-in user's name and a sign-out button. With <see cref="ShowUserMenu"/> the name opens
/// a small menu that also sets the theme (kept in the cookie "Preference:{userId}" and announced
/// through <see cref="IAppState.ChangeTheme"/>).
/// </summary>
public class LogOut : ComponentBase
{
    /// <summary>
    /// The values offered in the menu; each is passed unchanged to the preferences, the cookie and
    /// ChangeTheme.
    /// </summary>
    public static readonly string[] Themes = { "Light", "Dark", "Auto" };

    [Parameter] public bool ShowUserMenu { get; set; }

    [CascadingParameter] private Task<AuthenticationState> AuthenticationStateTask { get; set; }

    [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
    [Inject] private IServiceProvider Services { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }

    private AuthenticationState state;
    private bool menuOpen;

    protected override async Task OnParametersSetAsync()
    {
        // The cascading state is used when one is supplied; otherwise the provider is asked. With
        // neither, state stays null and nothing renders.
        var task = AuthenticationStateTask ?? AuthenticationStateProvider?.GetAuthenticationStateAsync();
        state = task == null ? null : await task;
    }

    /// <summary>
    /// Returns null for a service that is not registered; every caller handles null.
    /// </summary>
    private T Get<T>() where T : class => Services.GetService(typeof(T)) as T;

    private async Task SignOut()
    {
        menuOpen = false;
        // Only the Pelvevan provider ends the circuit's sign-in; with another provider only the
        // forced reload acts.
        if (AuthenticationStateProvider is PelvevanAuthenticationStateProvider provider)
        {
            provider.SignOut();
            // The refreshed state makes any render before the reload show the user as signed out.
            state = await provider.GetAuthenticationStateAsync();
        }
        // Drop the sign-in cookie too, then come back to this page (now signed out).
        Navigation.NavigateTo(PelvevanSignInMiddleware.SignOutPath.TrimStart('/')
            + "?returnUrl=" + Uri.EscapeDataString("/" + Navigation.ToBaseRelativePath(Navigation.Uri)), forceLoad: true);
    }

    private async Task SetTheme(string theme)
    {
        menuOpen = false;
        var preferences = Get<UserPreferences>();
        if (preferences != null)
            preferences.Theme = theme;

        var jsHandler = Get<IPelvevanJsHandler>();
        var cookieService = Get<IPelvevanCookieService>();
        // The cookie is written only for a signed-in user when both services exist; otherwise the
        // theme is set for this circuit only, through IAppState.
        if (jsHandler != null && cookieService != null && state != null)
        {
            // Without a UserPreferences service the cookie holds a new preferences object carrying
            // just the theme.
            var json = JsonSerializer.Serialize(preferences ?? new UserPreferences { Theme = theme });
            await jsHandler.SetCookie("Preference:" + cookieService.GetUserId(state), json, false);
        }
        Get<IAppState>()?.ChangeTheme(theme);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var user = state?.User;
        // Nothing renders for an anonymous user.
        if (user?.Identity?.IsAuthenticated != true)
            return;

        var partner = user.FindFirst(PelvevanAuthenticationStateProvider.PartnerClaimType)?.Value;
        // The partner claim, when present, follows the name in parentheses: "name (partner)".
        var name = user.Identity.Name + (string.IsNullOrEmpty(partner) ? "" : " (" + partner + ")");

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pelvevan-logout d-flex align-items-center position-relative");

        if (ShowUserMenu)
        {
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "type", "button");
            builder.AddAttribute(4, "class", "btn btn-link pelvevan-user-menu-toggle");
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => menuOpen = !menuOpen));
            builder.OpenElement(6, "i");
            builder.AddAttribute(7, "class", "fas fa-user me-1");
            builder.CloseElement();
            builder.AddContent(8, name);
            builder.CloseElement();

            if (menuOpen)
            {
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "dropdown-menu show pelvevan-user-menu");
                builder.AddAttribute(11, "style", "right:0;top:100%;left:auto;");
                builder.OpenElement(12, "h6");
                builder.AddAttribute(13, "class", "dropdown-header");
                builder.AddContent(14, "Theme");
                builder.CloseElement();
                foreach (var theme in Themes)
                {
                    var chosen = theme;
                    builder.OpenElement(15, "button");
                    // Keyed by theme name, which is unique within Themes.
                    builder.SetKey(chosen);
                    builder.AddAttribute(16, "type", "button");
                    builder.AddAttribute(17, "class", "dropdown-item");
                    builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetTheme(chosen)));
                    builder.AddContent(19, chosen);
                    builder.CloseElement();
                }
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "dropdown-divider");
                builder.CloseElement();
                builder.OpenElement(22, "button");
                builder.AddAttribute(23, "type", "button");
                builder.AddAttribute(24, "class", "dropdown-item pelvevan-logout-button");
                builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SignOut));
                builder.AddContent(26, "Sign out");
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        else
        {
            builder.OpenElement(27, "span");
            builder.AddAttribute(28, "class", "me-2");
            builder.AddContent(29, name);
            builder.CloseElement();
            builder.OpenElement(30, "button");
            builder.AddAttribute(31, "type", "button");
            builder.AddAttribute(32, "class", "btn btn-sm btn-outline-secondary pelvevan-logout-button");
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SignOut));
            builder.AddContent(34, "Sign out");
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
