namespace Pelvevan.Services.Authorizations;

/// <summary>The outcome of testing a profile against its test endpoint.</summary>
public class AuthorizationTestResult
{
    /// <summary>HTTP status of the test endpoint called without credentials (null: not reached).</summary>
    public int? AnonymousStatus { get; set; }

    /// <summary>HTTP status of the test endpoint called with the profile's credentials (null: not reached).</summary>
    public int? AuthorizedStatus { get; set; }

    /// <summary>True when a person must sign in (in the popup) before the test can go on.</summary>
    public bool RequiresLogin { get; set; }

    public string Message { get; set; }
}
