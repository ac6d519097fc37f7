using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.Users;

namespace Pelvevan.Blazor.Components.User;

/// <summary>
/// The sign-in form shown where a page is not authorized. It checks the name and password against
/// the central registry (<see cref="PelvevanAuthenticationStateProvider"/>); on success every
/// AuthorizeView re-evaluates the new user's roles.
/// </summary>
public class Login : ComponentBase
{
    /// <summary>Only a partner login is admitted (the editor's own screens).</summary>
    [Parameter] public bool RequirePartnerLogin { get; set; }

    /// <summary>The solution the page belongs to; the user needs its role to see the page.</summary>
    [Parameter] public string SolutionName { get; set; }

    /// <summary>
    /// Asks the form to wait for the user's input instead of signing in by itself. This form
    /// never signs in without a submit, so it already behaves so.
    /// </summary>
    [Parameter] public bool DisableAutoLogin { get; set; }

    [CascadingParameter] private Task<AuthenticationState> AuthenticationStateTask { get; set; }

    [Inject] private AuthenticationStateProvider AuthenticationStateProvider { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private IServiceProvider Services { get; set; }

    private string userName = "";
    private string password = "";
    private string error;
    private bool busy;
    private string signedInName;
    private bool signedInHasSolutionRole;

    /// <summary>
    /// Recomputed whenever parameters change, so the notice above the form describes whoever is
    /// signed in now, such as a user sent here for lacking the solution's role.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        var task = AuthenticationStateTask ?? AuthenticationStateProvider?.GetAuthenticationStateAsync();
        var state = task == null ? null : await task;
        var user = state?.User;
        signedInName = user?.Identity?.IsAuthenticated == true ? user.Identity.Name : null;
        // Without SolutionName this is false, so a signed-in user gets the "no access" notice
        // unless the partner case applies.
        signedInHasSolutionRole = signedInName != null && !string.IsNullOrEmpty(SolutionName) && user.IsInRole(SolutionName);
    }

    private PelvevanAuthenticationStateProvider Provider => AuthenticationStateProvider as PelvevanAuthenticationStateProvider;

    private async Task Submit()
    {
        error = null;
        // Sign-in needs PelvevanAuthenticationStateProvider; with any other provider the form only
        // shows this message.
        if (Provider == null)
        {
            error = "Signing in is not available: the Pelvevan authentication is not registered.";
            return;
        }

        busy = true;
        try
        {
            var result = await Provider.SignInAsync(userName, password, RequirePartnerLogin);
            // The password field is emptied after every attempt, successful or not.
            password = "";
            if (!result.Succeeded)
            {
                error = result.Message;
                return;
            }

            // Read again so the name and roles are those of the account just signed in.
            var state = await Provider.GetAuthenticationStateAsync();
            signedInName = state.User.Identity?.Name;
            // Lacking the role does not undo the sign-in: the message explains it, and the
            // redirect below still runs when tickets are registered.
            if (!string.IsNullOrEmpty(SolutionName) && !state.User.IsInRole(SolutionName))
            {
                error = "Signed in as " + signedInName + ", who has no access to the solution " + SolutionName + ".";
            }

            // Keep the sign-in beyond this circuit: the sign-in address writes the cookie and
            // comes back here (or to the page that asked for the sign-in).
            if (Services.GetService(typeof(PelvevanSignInTickets)) is PelvevanSignInTickets tickets && Navigation != null)
            {
                // The ticket carries the user's id to the sign-in address, escaped in the query.
                var ticket = tickets.Create(result.User.Id);
                Navigation.NavigateTo(PelvevanSignInMiddleware.SignInPath.TrimStart('/')
                    + "?ticket=" + Uri.EscapeDataString(ticket)
                    + "&returnUrl=" + Uri.EscapeDataString(ReturnUrl()), forceLoad: true);
            }
        }
        finally
        {
            // Reset in finally so a sign-in that throws still re-enables the button.
            busy = false;
        }
    }

    /// <summary>The "ReturnUrl" of the address (set when a protected page sent the user here), else this page.</summary>
    private string ReturnUrl()
    {
        var uri = new Uri(Navigation.Uri);
        var query = Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(uri.Query);
        // For "/login?ReturnUrl=%2Forders" this returns "/orders"; an empty or absent value falls
        // back to this page, such as "/login".
        if (query.TryGetValue("ReturnUrl", out var given) && !string.IsNullOrEmpty(given.ToString()))
            return given.ToString();
        return "/" + Navigation.ToBaseRelativePath(Navigation.Uri);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pelvevan-login container mt-5");
        builder.AddAttribute(2, "style", "max-width:420px;");

        builder.OpenElement(3, "h3");
        builder.AddContent(4, RequirePartnerLogin ? "Partner sign in" : "Sign in");
        builder.CloseElement();

        if (!string.IsNullOrEmpty(SolutionName))
        {
            builder.OpenElement(5, "p");
            builder.AddAttribute(6, "class", "text-muted");
            builder.AddContent(7, "Solution: " + SolutionName);
            builder.CloseElement();
        }

        // An error from a submit replaces this notice.
        if (signedInName != null && error == null)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "alert alert-warning pelvevan-login-denied");
            // Partner-only screens without a solution say the account is not a partner's;
            // otherwise the wording depends on the solution role worked out when parameters were
            // set.
            builder.AddContent(10, RequirePartnerLogin && string.IsNullOrEmpty(SolutionName)
                ? "Signed in as " + signedInName + ", which is not a partner account. Sign in with a partner account."
                : signedInHasSolutionRole
                    ? "Signed in as " + signedInName + "."
                    : "Signed in as " + signedInName + ", who has no access here. Sign in with another account.");
            builder.CloseElement();
        }

        builder.OpenElement(11, "form");
        builder.AddAttribute(12, "onsubmit", EventCallback.Factory.Create(this, Submit));
        // Stops the browser's own form post, which would reload the page instead of calling
        // Submit.
        builder.AddEventPreventDefaultAttribute(13, "onsubmit", true);

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "mb-3");
        builder.OpenElement(16, "label");
        builder.AddAttribute(17, "for", "pelvevan-login-username");
        builder.AddAttribute(18, "class", "form-label");
        builder.AddContent(19, "User name");
        builder.CloseElement();
        builder.OpenElement(20, "input");
        builder.AddAttribute(21, "id", "pelvevan-login-username");
        builder.AddAttribute(22, "class", "form-control");
        builder.AddAttribute(23, "autocomplete", "username");
        builder.AddAttribute(24, "value", userName);
        builder.AddAttribute(25, "onchange", EventCallback.Factory.CreateBinder(this, v => userName = v, userName));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "mb-3");
        builder.OpenElement(28, "label");
        builder.AddAttribute(29, "for", "pelvevan-login-password");
        builder.AddAttribute(30, "class", "form-label");
        builder.AddContent(31, "Password");
        builder.CloseElement();
        builder.OpenElement(32, "input");
        builder.AddAttribute(33, "id", "pelvevan-login-password");
        builder.AddAttribute(34, "type", "password");
        builder.AddAttribute(35, "class", "form-control");
        builder.AddAttribute(36, "autocomplete", "current-password");
        builder.AddAttribute(37, "value", password);
        builder.AddAttribute(38, "onchange", EventCallback.Factory.CreateBinder(this, v => password = v, password));
        builder.CloseElement();
        builder.CloseElement();

        if (!string.IsNullOrEmpty(error))
        {
            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "alert alert-danger pelvevan-login-error");
            builder.AddAttribute(41, "role", "alert");
            builder.AddContent(42, error);
            builder.CloseElement();
        }

        builder.OpenElement(43, "button");
        builder.AddAttribute(44, "type", "submit");
        builder.AddAttribute(45, "class", "btn btn-primary");
        // Disabled while busy, so a second submit cannot start during a sign-in.
        builder.AddAttribute(46, "disabled", busy);
        builder.AddContent(47, busy ? "Signing in..." : "Sign in");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }
}
