using System.Collections.Concurrent;
using Microsoft.AspNetCore.DataProtection;

namespace Pelvevan.Blazor.Users;

/// <summary>
/// One-use tickets, valid for a minute, that carry a user signed in inside a circuit to the
/// sign-in address (<see cref="PelvevanSignInMiddleware"/>), which writes the sign-in cookie.
/// Tickets are encrypted with ASP.NET Core data protection.
/// </summary>
public class PelvevanSignInTickets
{
    private static readonly TimeSpan Lifetime = TimeSpan.FromMinutes(1);

    private readonly ITimeLimitedDataProtector protector;
    private readonly ConcurrentDictionary<string, DateTimeOffset> used = new(StringComparer.Ordinal);

    public PelvevanSignInTickets(IDataProtectionProvider provider)
    {
        protector = provider.CreateProtector("Pelvevan.Blazor.Users.SignIn").ToTimeLimitedDataProtector();
    }

    public string Create(Guid userId) => protector.Protect(userId + "|" + Guid.NewGuid().ToString("N"), Lifetime);

    /// <summary>The user of a valid, unused ticket; null otherwise. A ticket is accepted once.</summary>
    public Guid? Redeem(string ticket)
    {
        if (string.IsNullOrEmpty(ticket))
            return null;
        string payload;
        try
        {
            payload = protector.Unprotect(ticket, out _);
        }
        catch (System.Security.Cryptography.CryptographicException)
        {
            return null;
        }

        var now = DateTimeOffset.UtcNow;
        foreach (var old in used.Where(x => x.Value < now).Select(x => x.Key).ToList())
            used.TryRemove(old, out _);
        if (!used.TryAdd(payload, now + Lifetime))
            return null;

        var id = payload.Split('|')[0];
        return Guid.TryParse(id, out var userId) ? userId : null;
    }
}
