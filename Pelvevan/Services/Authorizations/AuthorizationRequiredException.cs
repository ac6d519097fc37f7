namespace Pelvevan.Services.Authorizations;

/// <summary>
/// An outgoing call needs a person to authorize the profile first (no token yet, or the stored
/// one was refused and cannot be refreshed).
/// </summary>
public class AuthorizationRequiredException : Exception
{
    public AuthorizationRequiredException(string message) : base(message)
    {
    }
}
