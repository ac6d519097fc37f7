namespace Pelvevan.Blazor.Models;

/// <summary>
/// The signed-in user's display preferences, kept as JSON in the cookie "Preference:{userId}".
/// </summary>
public class UserPreferences
{
    /// <summary>"Light", "Dark" or "Auto" (follow the system).</summary>
    public string Theme { get; set; } = "Light";

    /// <summary>Whether the system reported a dark colour scheme when the preferences were read.</summary>
    public bool SystemIsDarkMode { get; set; }
}
