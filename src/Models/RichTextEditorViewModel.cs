namespace Pelvevan.Blazor.Editor.Models
{
    /// <summary>
    /// The tools a rich text property's editor can show, by their toolbar name. GetToolbarList
    /// gives, per tool, its label, an icon (image source) and a summary; GetDefaultToolbar the
    /// tools shown when a property chose none.
    /// </summary>
    public static class RichTextEditorViewModel
    {
        private static readonly (string Key, string Label, string Glyph, string Summary)[] Tools =
        {
            ("Bold", "Bold", "B", "Makes the selected text bold."),
            ("Italic", "Italic", "I", "Makes the selected text italic."),
            ("Underline", "Underline", "U", "Underlines the selected text."),
            ("StrikeThrough", "Strike through", "S", "Draws a line through the selected text."),
            ("FontName", "Font", "F", "Chooses the font of the selected text."),
            ("FontSize", "Font size", "Aa", "Chooses the size of the selected text."),
            ("FontColor", "Font color", "A", "Colours the selected text."),
            ("BackgroundColor", "Background color", "Bg", "Colours the background of the selected text."),
            ("LowerCase", "Lower case", "ab", "Turns the selected text into lower case."),
            ("UpperCase", "Upper case", "AB", "Turns the selected text into upper case."),
            ("Formats", "Formats", "H", "Paragraph, headings and quotation."),
            ("Alignments", "Alignments", "≡", "Aligns the paragraph left, centre, right or justified."),
            ("OrderedList", "Numbered list", "1.", "Starts a numbered list."),
            ("UnorderedList", "Bulleted list", "•", "Starts a bulleted list."),
            ("Outdent", "Outdent", "⇤", "Decreases the indent."),
            ("Indent", "Indent", "⇥", "Increases the indent."),
            ("CreateLink", "Link", "🔗", "Links the selected text to an address."),
            ("Image", "Image", "▣", "Inserts an image."),
            ("CreateTable", "Table", "▦", "Inserts a table."),
            ("ClearFormat", "Clear format", "⌫", "Removes the formatting of the selected text."),
            ("Print", "Print", "⎙", "Prints the content."),
            ("SourceCode", "Source code", "</>", "Shows the HTML source."),
            ("FullScreen", "Full screen", "⤢", "Opens the editor full screen."),
            ("Undo", "Undo", "↶", "Undoes the last change."),
            ("Redo", "Redo", "↷", "Redoes the last undone change."),
        };

        /// <summary>Per tool name: label, icon image source and summary, in toolbar order.</summary>
        public static Dictionary<string, string[]> GetToolbarList() =>
            Tools.ToDictionary(x => x.Key, x => new[] { x.Label, Icon(x.Glyph), x.Summary });

        /// <summary>The tools shown when a rich text property has chosen none (a new list each call).</summary>
        public static List<string> GetDefaultToolbar() => new()
        {
            "Bold", "Italic", "Underline", "Formats", "Alignments", "OrderedList", "UnorderedList", "CreateLink", "Image", "Undo", "Redo"
        };

        private static string Icon(string glyph)
        {
            var svg = $"<svg xmlns='http://www.w3.org/2000/svg' width='24' height='24'><rect width='24' height='24' rx='4' fill='#f1f3f5' stroke='#c8ccd2'/><text x='12' y='16' font-size='11' text-anchor='middle' font-family='sans-serif' fill='#212529'>{System.Net.WebUtility.HtmlEncode(glyph)}</text></svg>";
            return "data:image/svg+xml," + Uri.EscapeDataString(svg);
        }
    }
}
