/*
 * Subscribes in OnInitialized to the AuthorizationRequested event of the registered
 * IInteractiveAuthorizationOperations and picks up any request already pending. A single field
 * holds the shown request. A newer request replaces it, and it is cleared when the user answers or
 * when its Answer task completes elsewhere. Each change triggers a re-render through InvokeAsync,
 * because the completion continuation runs on the thread pool. When the service is not registered,
 * the panel never shows.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Blazor.ExtendedServices;

namespace Pelvevan.Blazor.Components.Shared;

/// <summary>
/// Shows the request of an operation run through <see cref="IInteractiveAuthorizationOperations"/>
/// that an outside service refused for lack of authorization: the user authorizes the profile
/// (Security → Authorizations) and answers "Try again", or gives up with "Cancel".
/// </summary>
public class OutgoingAuthorizationPanel : ComponentBase, IDisposable
{
    [Inject] private IServiceProvider Services { get; set; }

    private IInteractiveAuthorizationOperations operations;
    private InteractiveAuthorizationRequest request;

    protected override void OnInitialized()
    {
        // GetService returns null when the service is not registered, which leaves the panel
        // permanently empty.
        operations = Services.GetService(typeof(IInteractiveAuthorizationOperations)) as IInteractiveAuthorizationOperations;
        if (operations != null)
        {
            operations.AuthorizationRequested += OnAuthorizationRequested;
            // Picks up a request raised before this panel existed.
            request = operations.PendingRequest;
        }
    }

    private void OnAuthorizationRequested(InteractiveAuthorizationRequest newRequest)
    {
        request = newRequest;
        // When the request is answered anywhere, the panel hides it, but only if it is still the
        // one shown; a newer request that replaced it stays.
        _ = newRequest.Answer.ContinueWith(_ =>
        {
            if (request == newRequest)
            {
                request = null;
                _ = InvokeAsync(StateHasChanged);
            }
        }, TaskScheduler.Default);
        _ = InvokeAsync(StateHasChanged);
    }

    private void Answer(bool authorized)
    {
        // The field is cleared before Complete, so the continuation finds a different request and
        // does not queue a second render; the click itself already re-renders.
        var answered = request;
        request = null;
        answered?.Complete(authorized);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Also hides a request answered elsewhere whose continuation has not yet cleared the
        // field.
        if (request == null || request.Answer.IsCompleted)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pelvevan-outgoing-authorization alert alert-warning shadow");
        builder.AddAttribute(2, "role", "alertdialog");
        builder.AddAttribute(3, "style", "position:fixed;right:1rem;bottom:1rem;z-index:1900;max-width:420px;");
        builder.OpenElement(4, "strong");
        builder.AddContent(5, "Authorization needed");
        builder.CloseElement();
        builder.OpenElement(6, "p");
        builder.AddAttribute(7, "class", "mb-2");
        builder.AddContent(8, string.IsNullOrWhiteSpace(request.Message)
            ? "The outside service asks for sign-in."
            : request.Message);
        builder.CloseElement();
        builder.OpenElement(9, "p");
        builder.AddAttribute(10, "class", "small mb-2");
        builder.AddContent(11, "Authorize the profile in Security → Authorizations, then try again.");
        builder.CloseElement();
        builder.OpenElement(12, "button");
        builder.AddAttribute(13, "type", "button");
        builder.AddAttribute(14, "class", "btn btn-sm btn-primary me-2");
        builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Answer(true)));
        builder.AddContent(16, "Try again");
        builder.CloseElement();
        builder.OpenElement(17, "button");
        builder.AddAttribute(18, "type", "button");
        builder.AddAttribute(19, "class", "btn btn-sm btn-outline-secondary");
        builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Answer(false)));
        builder.AddContent(21, "Cancel");
        builder.CloseElement();
        builder.CloseElement();
    }

    public void Dispose()
    {
        // Unsubscribing stops the service's event from calling into a panel that has been removed.
        if (operations != null)
            operations.AuthorizationRequested -= OnAuthorizationRequested;
    }
}
