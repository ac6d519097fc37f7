namespace Pelvevan.Blazor.ExtendedServices;

/// <summary>
/// <see cref="IAppState"/> of one circuit. Translations are a plain text-to-text table that the
/// host fills through <see cref="SetTranslations"/>; without one, texts show as written.
/// </summary>
public class AppState : IAppState
{
    private Dictionary<string, string> translations = new(StringComparer.Ordinal);

    public event Action<string> OnThemeChange;

    public string Theme { get; private set; }

    public void ChangeTheme(string theme)
    {
        Theme = theme;
        OnThemeChange?.Invoke(theme);
    }

    public string Translate(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        return translations.TryGetValue(text, out var translated) && !string.IsNullOrEmpty(translated) ? translated : text;
    }

    /// <summary>Replaces the translation table (text in the source language to its translation).</summary>
    public void SetTranslations(IDictionary<string, string> table)
    {
        translations = table == null
            ? new Dictionary<string, string>(StringComparer.Ordinal)
            : new Dictionary<string, string>(table, StringComparer.Ordinal);
    }
}
