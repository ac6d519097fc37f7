using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using Pelvevan.BusinessControllers;
using Pelvevan.Central;

namespace Pelvevan.Blazor.Users;

/// <summary>
/// The authentication state of one circuit, signed in against the central registry (reached
/// through <see cref="IAccessControllerNewFacadeFactory"/>). The principal carries:
/// <list type="bullet">
/// <item>NameIdentifier = the central user id, Name = the user name, Email;</item>
/// <item>a Role claim for each role the registry gives the user (solution names among them), for
/// each solution the user or its partner owns, and "Partner" for a partner login;</item>
/// <item><see cref="PartnerClaimType"/>/<see cref="PartnerIdClaimType"/> for a partner login.</item>
/// </list>
/// The host hands over the request's user (the sign-in cookie written by
/// <see cref="PelvevanSignInMiddleware"/>) through <see cref="SetAuthenticationState"/>; its roles
/// are read again from the registry, so a role given since the cookie was written counts too.
/// </summary>
public class PelvevanAuthenticationStateProvider : AuthenticationStateProvider, IHostEnvironmentAuthenticationStateProvider
{
    public const string AuthenticationType = "PelvevanCentral";
    public const string PartnerClaimType = "pelvevan:partner";
    public const string PartnerIdClaimType = "pelvevan:partnerId";
    public const string PartnerRole = "Partner";

    private static readonly AuthenticationState Anonymous = new(new ClaimsPrincipal(new ClaimsIdentity()));

    private readonly IAccessControllerNewFacadeFactory facadeFactory;
    private Task<AuthenticationState> hostState;
    private AuthenticationState current;

    public PelvevanAuthenticationStateProvider(IAccessControllerNewFacadeFactory facadeFactory)
    {
        this.facadeFactory = facadeFactory;
    }

    /// <summary>The signed-in central user, or null.</summary>
    public CentralUser CurrentUser
    {
        get
        {
            ResolveIfReady();
            return currentUser;
        }
        private set => currentUser = value;
    }

    /// <summary>The partner of the signed-in user when it is a partner login, or null.</summary>
    public CentralPartner CurrentPartner
    {
        get
        {
            ResolveIfReady();
            return currentPartner;
        }
        private set => currentPartner = value;
    }

    private CentralUser currentUser;
    private CentralPartner currentPartner;

    private CentralStore Store => facadeFactory.GetAccessControllerNewFacade(currentUser).Store;

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        if (current != null)
            return current;

        Resolve(hostState == null ? null : await hostState);
        return current;
    }

    /// <summary>Takes over the host's user as soon as it is known (it usually is at once).</summary>
    private void ResolveIfReady()
    {
        if (current == null && (hostState == null || hostState.IsCompletedSuccessfully))
            Resolve(hostState?.Result);
    }

    /// <summary>The registry's current view of the host's user (signed out when unknown or inactive).</summary>
    private void Resolve(AuthenticationState given)
    {
        var id = given?.User?.Identity?.IsAuthenticated == true ? given.User.FindFirst(ClaimTypes.NameIdentifier)?.Value : null;
        var store = facadeFactory.GetAccessControllerNewFacade(null).Store;
        var user = Guid.TryParse(id, out var userId) ? store.FindUser(userId) : null;
        if (user != null && user.Active)
            SetUser(user, store);
        else
        {
            currentUser = null;
            currentPartner = null;
            current = Anonymous;
        }
    }

    /// <summary>The request's user, handed over by the host when the circuit or page starts.</summary>
    public void SetAuthenticationState(Task<AuthenticationState> authenticationStateTask)
    {
        hostState = authenticationStateTask;
        current = null;
        NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
    }

    /// <summary>
    /// Checks the name and password against the registry. With <paramref name="requirePartner"/>
    /// only a partner login is admitted. On success the circuit is signed in at once (every
    /// AuthorizeView is told); the caller keeps it beyond the circuit through the sign-in ticket.
    /// </summary>
    public Task<PelvevanSignInResult> SignInAsync(string userName, string password, bool requirePartner)
    {
        if (string.IsNullOrWhiteSpace(userName) || string.IsNullOrEmpty(password))
            return Task.FromResult(PelvevanSignInResult.Failed("Enter a user name and a password."));

        var store = facadeFactory.GetAccessControllerNewFacade(null).Store;
        var user = store.ValidateUser(userName.Trim(), password);
        if (user == null)
            return Task.FromResult(PelvevanSignInResult.Failed("The user name or the password is not correct."));
        if (user.ExpirationDate.HasValue && user.ExpirationDate.Value.Date < DateTime.Today)
            return Task.FromResult(PelvevanSignInResult.Failed("This account has expired."));
        if (requirePartner && user.PartnerId == null)
            return Task.FromResult(PelvevanSignInResult.Failed("A partner account is needed here."));

        SetUser(user, store);
        NotifyAuthenticationStateChanged(Task.FromResult(current));
        return Task.FromResult(PelvevanSignInResult.Success(user));
    }

    /// <summary>Signs the circuit out (the caller also drops the cookie through the sign-out address).</summary>
    public void SignOut()
    {
        CurrentUser = null;
        CurrentPartner = null;
        current = Anonymous;
        hostState = null;
        NotifyAuthenticationStateChanged(Task.FromResult(current));
    }

    /// <summary>Reads the user and its roles again from the registry (after a registration gave new ones).</summary>
    public void Refresh()
    {
        var signedIn = CurrentUser;
        if (signedIn == null)
            return;
        var store = Store;
        var user = store.FindUser(signedIn.Id);
        if (user == null || !user.Active)
        {
            CurrentUser = null;
            CurrentPartner = null;
            current = Anonymous;
        }
        else
        {
            SetUser(user, store);
        }
        NotifyAuthenticationStateChanged(Task.FromResult(current));
    }

    private void SetUser(CentralUser user, CentralStore store)
    {
        currentUser = user;
        currentPartner = user.PartnerId.HasValue ? store.FindPartner(user.PartnerId.Value) : null;
        current = new AuthenticationState(new ClaimsPrincipal(BuildIdentity(user, currentPartner, store, AuthenticationType)));
    }

    /// <summary>The identity of a central user, with the roles the registry gives it.</summary>
    public static ClaimsIdentity BuildIdentity(CentralUser user, CentralPartner partner, CentralStore store, string authenticationType)
    {
        var claims = new List<Claim>
        {
            new(ClaimTypes.NameIdentifier, user.Id.ToString()),
            new(ClaimTypes.Name, user.UserName),
        };
        if (!string.IsNullOrWhiteSpace(user.Email))
            claims.Add(new Claim(ClaimTypes.Email, user.Email));

        var roles = new HashSet<string>(store.GetRoles(user.Id), StringComparer.Ordinal);
        if (partner != null)
        {
            claims.Add(new Claim(PartnerClaimType, partner.Name));
            claims.Add(new Claim(PartnerIdClaimType, partner.Id.ToString()));
            roles.Add(PartnerRole);
        }
        foreach (var solution in store.FindSolutions(s => s.OwnerId == user.Id || (partner != null && s.PublisherId == partner.MainPublisherId)))
        {
            roles.Add(solution.Name);
        }
        foreach (var role in roles.Where(r => !string.IsNullOrWhiteSpace(r)))
        {
            claims.Add(new Claim(ClaimTypes.Role, role));
        }
        return new ClaimsIdentity(claims, authenticationType, ClaimTypes.Name, ClaimTypes.Role);
    }
}

/// <summary>The outcome of <see cref="PelvevanAuthenticationStateProvider.SignInAsync"/>.</summary>
public class PelvevanSignInResult
{
    public bool Succeeded { get; private init; }
    public string Message { get; private init; }
    public CentralUser User { get; private init; }

    public static PelvevanSignInResult Success(CentralUser user) => new() { Succeeded = true, User = user };

    public static PelvevanSignInResult Failed(string message) => new() { Succeeded = false, Message = message };
}
