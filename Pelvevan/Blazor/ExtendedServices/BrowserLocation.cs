namespace Pelvevan.Blazor.ExtendedServices;

/// <summary>The parts of the browser's window.location, as returned by <see cref="IPelvevanJsHandler.GetLocation"/>.</summary>
public class BrowserLocation
{
    public string Href { get; set; }
    public string Origin { get; set; }
    public string Protocol { get; set; }
    public string Host { get; set; }
    public string Hostname { get; set; }
    public string Port { get; set; }
    public string Pathname { get; set; }
    public string Search { get; set; }
    public string Hash { get; set; }
}
