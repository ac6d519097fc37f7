/*
 * Debounces typing: every input restarts a wait of SearchTime milliseconds, and only a wait that
 * ends without being cancelled reports the term through OnSearchResult.
 */
using Microsoft.AspNetCore.Components;

namespace Pelvevan.Blazor.Editor.Components.General;

/// <summary>
/// A search box that reports the term once typing pauses for SearchTime milliseconds.
/// </summary>
public partial class SearchBoxComponent : PelvevanSolutionComponentBase
{
    [Parameter] public int SearchTime { get; set; } = 300;

    [Parameter] public string Placeholder { get; set; } = "Search";

    [Parameter] public EventCallback<string> OnSearchResult { get; set; }

    private string term;
    private CancellationTokenSource pending;

    private async Task Input(ChangeEventArgs args)
    {
        term = args.Value?.ToString() ?? string.Empty;
        // Cancelling the previous source ends its pending Delay with TaskCanceledException. With
        // SearchTime 300 and keys typed 100 ms apart, only the last key reports.
        pending?.Cancel();
        pending = new CancellationTokenSource();
        var token = pending.Token;
        try
        {
            // The delay is clamped at 0 because Task.Delay treats -1 as an endless wait and throws
            // on other negative values.
            await Task.Delay(Math.Max(0, SearchTime), token);
        }
        catch (TaskCanceledException)
        {
            return;
        }
        await OnSearchResult.InvokeAsync(term);
    }

    /// <summary>
    /// Cancelling here keeps a wait that is still pending from reporting after the component is
    /// gone.
    /// </summary>
    public void Dispose() => pending?.Cancel();
}
