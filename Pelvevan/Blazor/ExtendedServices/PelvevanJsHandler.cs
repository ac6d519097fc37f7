/*
 * Wraps a browser JavaScript module: it is imported on first use, and each public method awaits
 * that import, then invokes one named function of it with its arguments. Null message, text, value
 * and content arguments become empty strings or an empty byte array before the call. Dispose and
 * DisposeAsync release the module reference only when the import completed successfully.
 */
using Microsoft.JSInterop;

namespace Pelvevan.Blazor.ExtendedServices;

/// <summary>
/// <see cref="IPelvevanJsHandler"/> over the module <c>_content/Pelvevan/pelvevanJsHandler.js</c>,
/// imported on first use (one per circuit, so the service is scoped).
/// </summary>
public class PelvevanJsHandler : IPelvevanJsHandler, IAsyncDisposable, IDisposable
{
    public const string ModulePath = "./_content/Pelvevan/pelvevanJsHandler.js";

    private readonly IJSRuntime jsRuntime;
    private Task<IJSObjectReference> module;

    public PelvevanJsHandler(IJSRuntime jsRuntime)
    {
        this.jsRuntime = jsRuntime;
    }

    /// <summary>
    /// The import task is cached on first access, so concurrent callers share one import; a failed
    /// import stays cached and every later call rethrows its error.
    /// </summary>
    private Task<IJSObjectReference> Module => module ??= jsRuntime.InvokeAsync<IJSObjectReference>("import", ModulePath).AsTask();

    private async Task<T> Invoke<T>(string identifier, params object[] args) => await (await Module).InvokeAsync<T>(identifier, args);

    private async Task InvokeVoid(string identifier, params object[] args) => await (await Module).InvokeVoidAsync(identifier, args);

    public Task<bool> Confirm(string message) => Invoke<bool>("confirm", message ?? "");

    public Task Alert(string message) => InvokeVoid("alert", message ?? "");

    /// <summary>
    /// A given replaceState overrides pushToStack and is inverted into the push flag, e.g. (url,
    /// true, true) sends false.
    /// </summary>
    public Task UpdateUrl(string url, bool pushToStack = false, bool? replaceState = null) =>
        InvokeVoid("updateUrl", url, replaceState.HasValue ? !replaceState.Value : pushToStack);

    public Task ScrollIntoView(string elementId) => InvokeVoid("scrollIntoView", elementId);

    public Task CopyToClipboard(string text) => InvokeVoid("copyToClipboard", text ?? "");

    public Task<string> GetCookie(string name) => Invoke<string>("getCookie", name);

    public Task SetCookie(string name, string value, bool sessionOnly) => InvokeVoid("setCookie", name, value ?? "", sessionOnly);

    public Task<BrowserLocation> GetLocation() => Invoke<BrowserLocation>("getLocation");

    public Task<int> GetScrollTop(string elementId) => Invoke<int>("getScrollTop", elementId);

    public Task SetScrollTop(string elementId, int scrollTop) => InvokeVoid("setScrollTop", elementId, scrollTop);

    public Task DownloadFileFromByteArray(string fileName, byte[] content) =>
        InvokeVoid("downloadFileFromByteArray", fileName, content ?? Array.Empty<byte>());

    /// <summary>
    /// For containers disposed synchronously (the module is released without waiting for the
    /// browser).
    /// </summary>
    public void Dispose()
    {
        // Only a successfully finished import holds a reference to release; a pending or failed
        // one is left alone.
        if (module != null && module.IsCompletedSuccessfully)
        {
            // The fire-and-forget continuation observes a faulted release so its exception does
            // not go unobserved.
            _ = module.Result.DisposeAsync().AsTask().ContinueWith(t => _ = t.Exception, TaskContinuationOptions.OnlyOnFaulted);
        }
        module = null;
    }

    public async ValueTask DisposeAsync()
    {
        if (module != null && module.IsCompletedSuccessfully)
        {
            try
            {
                await module.Result.DisposeAsync();
            }
            catch (JSDisconnectedException)
            {
                // The circuit is gone; the browser side went with it.
            }
        }
    }
}
