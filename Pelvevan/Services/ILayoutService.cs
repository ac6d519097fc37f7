using Pelvevan.Models.Layouts;

namespace Pelvevan.Services;

/// <summary>The application's page layouts, kept as JSON in the application's Xml folder.</summary>
public interface ILayoutService
{
    /// <summary>The layouts; with useCache false they are read again from the file.</summary>
    PelvevanLayouts GetPelvevanLayouts(bool useCache = true);

    /// <summary>Writes the layouts to the file and keeps them as the current ones.</summary>
    Task SavePelvevanLayouts(PelvevanLayouts layouts);
}
