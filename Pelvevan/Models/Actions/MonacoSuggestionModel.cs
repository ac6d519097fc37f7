namespace Pelvevan.Models.Actions;

/// <summary>
/// A completion item offered in the Monaco code editor (the action variables, the columns of a
/// lookup, the embeddable components ...).
/// </summary>
public class MonacoSuggestionModel
{
    /// <summary>The label shown in the list.</summary>
    public string Name { get; set; }

    /// <summary>The text inserted when the item is chosen, e.g. "$$Name$$".</summary>
    public string InsertText { get; set; }

    public string Documentation { get; set; }

    /// <summary>The Monaco completion item kind, e.g. "monaco.languages.CompletionItemKind.Field".</summary>
    public string Kind { get; set; }
}
