namespace Pelvevan.Blazor.ExtendedServices;

/// <summary>
/// Runs an operation that reaches an outside service for the user and, when that service asks
/// for sign-in (<see cref="Pelvevan.Services.Authorizations.AuthorizationRequiredException"/>),
/// asks the user through the page's <c>OutgoingAuthorizationPanel</c> to authorize and runs it
/// again once the user says it is done.
/// </summary>
public interface IInteractiveAuthorizationOperations
{
    /// <summary>Raised when an operation waits for the user; the panel shows the request.</summary>
    event Action<InteractiveAuthorizationRequest> AuthorizationRequested;

    /// <summary>The request waiting for the user, or null.</summary>
    InteractiveAuthorizationRequest PendingRequest { get; }

    Task<InteractiveAuthorizationResult<T>> RunAsync<T>(Func<Task<T>> operation, CancellationToken cancellationToken = default);
}

/// <summary>The outcome of <see cref="IInteractiveAuthorizationOperations.RunAsync{T}"/>.</summary>
public class InteractiveAuthorizationResult<T>
{
    public bool Succeeded { get; init; }
    public T Value { get; init; }

    /// <summary>Why it failed; null when it succeeded.</summary>
    public InteractiveAuthorizationProblem Problem { get; init; }

    public static InteractiveAuthorizationResult<T> Success(T value) => new() { Succeeded = true, Value = value };

    public static InteractiveAuthorizationResult<T> Failure(string message, bool canSignIn) =>
        new() { Succeeded = false, Problem = new InteractiveAuthorizationProblem(message, canSignIn) };
}

/// <summary>A failed operation: the message to show, and whether signing in could still make it work.</summary>
public record InteractiveAuthorizationProblem(string Message, bool CanSignIn);

/// <summary>One request to the user to authorize; completed by the panel with the user's answer.</summary>
public class InteractiveAuthorizationRequest
{
    private readonly TaskCompletionSource<bool> answer = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public InteractiveAuthorizationRequest(string message)
    {
        Message = message;
    }

    /// <summary>What the outside service said (which authorization is missing).</summary>
    public string Message { get; }

    /// <summary>True once the user says the authorization is done, false when the user gives up.</summary>
    public Task<bool> Answer => answer.Task;

    public void Complete(bool authorized) => answer.TrySetResult(authorized);
}
