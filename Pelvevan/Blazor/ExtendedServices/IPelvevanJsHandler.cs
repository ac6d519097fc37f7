namespace Pelvevan.Blazor.ExtendedServices;

/// <summary>
/// The browser functions the platform's components call, implemented in
/// <c>_content/Pelvevan/pelvevanJsHandler.js</c>.
/// </summary>
public interface IPelvevanJsHandler
{
    /// <summary>Shows the browser's confirm box; true when the user pressed OK.</summary>
    Task<bool> Confirm(string message);

    /// <summary>Shows the browser's alert box.</summary>
    Task Alert(string message);

    /// <summary>
    /// Changes the address bar without navigating: a new history entry when
    /// <paramref name="pushToStack"/> is true, else the current entry is replaced. Callers may
    /// instead name <paramref name="replaceState"/>, which, when given, decides the opposite way.
    /// </summary>
    Task UpdateUrl(string url, bool pushToStack = false, bool? replaceState = null);

    /// <summary>Scrolls the element with this id into view (nothing happens when there is none).</summary>
    Task ScrollIntoView(string elementId);

    /// <summary>Puts the text on the clipboard.</summary>
    Task CopyToClipboard(string text);

    /// <summary>The value of the cookie, or null when it is not set.</summary>
    Task<string> GetCookie(string name);

    /// <summary>
    /// Sets a cookie for the whole site. A <paramref name="sessionOnly"/> cookie ends with the
    /// browser session; any other is kept for a year.
    /// </summary>
    Task SetCookie(string name, string value, bool sessionOnly);

    /// <summary>The browser's current location (window.location).</summary>
    Task<BrowserLocation> GetLocation();

    /// <summary>The vertical scroll offset of the element with this id (0 when there is none).</summary>
    Task<int> GetScrollTop(string elementId);

    /// <summary>Sets the vertical scroll offset of the element with this id.</summary>
    Task SetScrollTop(string elementId, int scrollTop);

    /// <summary>Lets the browser save the bytes as a file of this name.</summary>
    Task DownloadFileFromByteArray(string fileName, byte[] content);
}
