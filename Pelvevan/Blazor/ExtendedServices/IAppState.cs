namespace Pelvevan.Blazor.ExtendedServices;

/// <summary>
/// The platform's per-circuit UI state: the chosen theme (announced through
/// <see cref="OnThemeChange"/>) and the translation of interface texts.
/// </summary>
public interface IAppState
{
    /// <summary>Raised with the new theme name ("Light", "Dark" or "Auto") when the theme changes.</summary>
    event Action<string> OnThemeChange;

    /// <summary>The theme chosen last; null until one is chosen.</summary>
    string Theme { get; }

    /// <summary>Sets the theme and raises <see cref="OnThemeChange"/>.</summary>
    void ChangeTheme(string theme);

    /// <summary>The translation of the text in the current language; the text itself when there is none.</summary>
    string Translate(string text);
}
