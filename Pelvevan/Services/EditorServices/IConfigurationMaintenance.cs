namespace Pelvevan.Services.EditorServices;

/// <summary>
/// Upkeep of the configuration files. The editor registers it and calls the static
/// ConfigurationMaintenance.EntityVersion() for the version stamps of new entities.
/// </summary>
public interface IConfigurationMaintenance
{
}
