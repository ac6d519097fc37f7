/*
 * Shows the overlay only while Loading is true, optionally after a cancellable wait of Delay
 * milliseconds started from OnParametersSet. BuildRenderTree reads only the visible flag. A
 * non-null delayCancellation marks a pending wait, so further parameter sets during that wait
 * start no second one. When Loading turns false or the component is disposed, the pending wait is
 * cancelled and the overlay hides at once.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Pelvevan.Blazor.Components.General;

/// <summary>
/// A loading overlay with a spinner and a message, shown while <see cref="Loading"/> is true.
/// With a <see cref="Delay"/> the overlay appears only when loading lasts longer than that many
/// milliseconds, so quick loads do not flicker.
/// </summary>
public class PelvevanLoading : ComponentBase, IDisposable
{
    [Parameter] public bool Loading { get; set; }

    /// <summary>Milliseconds to wait before showing the overlay; 0 shows it at once.</summary>
    [Parameter] public int Delay { get; set; }

    [Parameter] public string Message { get; set; }

    private bool visible;
    /// <summary>
    /// Non-null only while a delayed show is pending; set back to null when the wait shows the
    /// overlay or is cancelled.
    /// </summary>
    private CancellationTokenSource delayCancellation;

    protected override void OnParametersSet()
    {
        if (!Loading)
        {
            CancelDelay();
            visible = false;
            return;
        }

        // The delay counts from the first time Loading became true: with Delay 300 and parameter
        // sets at 0 and 200 ms, the overlay appears at 300 ms, not 500.
        if (visible || delayCancellation != null)
            return;

        if (Delay <= 0)
        {
            visible = true;
            return;
        }

        delayCancellation = new CancellationTokenSource();
        // Not awaited, so OnParametersSet returns at once and the component renders nothing until
        // the wait ends.
        _ = ShowAfterDelay(delayCancellation.Token);
    }

    private async Task ShowAfterDelay(CancellationToken token)
    {
        try
        {
            // Cancelling the token through CancelDelay ends this wait with a
            // TaskCanceledException.
            await Task.Delay(Delay, token);
        }
        catch (TaskCanceledException)
        {
            return;
        }

        // Covers Loading turning false or a cancellation that lands after the wait finished but
        // before this point.
        if (token.IsCancellationRequested || !Loading)
            return;
        visible = true;
        delayCancellation = null;
        // This render is not caused by a parameter change, so it has to be requested explicitly,
        // through InvokeAsync to reach the renderer's context.
        await InvokeAsync(StateHasChanged);
    }

    private void CancelDelay()
    {
        // Cancel comes before Dispose so that a pending Task.Delay ends instead of later setting
        // visible.
        delayCancellation?.Cancel();
        delayCancellation?.Dispose();
        delayCancellation = null;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!visible)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pelvevan-loading");
        builder.AddAttribute(2, "role", "status");
        builder.AddAttribute(3, "aria-live", "polite");
        builder.AddAttribute(4, "style", "position:fixed;inset:0;z-index:2000;display:flex;flex-direction:column;align-items:center;justify-content:center;background:rgba(255,255,255,.6);");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "spinner-border text-primary");
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "visually-hidden");
        builder.AddContent(9, "Loading...");
        builder.CloseElement();
        builder.CloseElement();
        if (!string.IsNullOrEmpty(Message))
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "pelvevan-loading-message mt-2");
            builder.AddContent(12, Message);
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Stops a pending wait so it cannot show the overlay on a component that has been removed.
    /// </summary>
    public void Dispose() => CancelDelay();
}
