using System.Globalization;

namespace Pelvevan.Services.EditorServices;

public class ConfigurationMaintenance : IConfigurationMaintenance
{
    /// <summary>
    /// The version stamp of an entity made or changed now: the UTC time, sortable
    /// (e.g. "2026.12.14.0415"), so a later stamp compares greater.
    /// </summary>
    public static string EntityVersion() => DateTime.UtcNow.ToString("yyyy.MM.dd.HHmm", CultureInfo.InvariantCulture);
}
