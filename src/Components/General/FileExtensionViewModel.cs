namespace Pelvevan.Blazor.Editor.Components.General
{
    /// <summary>
    /// A file extension offered by the extension selector (for upload and file properties),
    /// grouped by kind of file.
    /// </summary>
    public class FileExtensionViewModel
    {
        /// <summary>
        /// Stored without a leading dot, for example "pdf".
        /// </summary>
        public string Extension { get; set; }

        public string Description { get; set; }

        public string Group { get; set; }

        /// <summary>Icon shown beside the group's name (a data url, so no asset file is needed).</summary>
        public string GroupIcon { get; set; }

        private static FileExtensionViewModel Of(string group, string extension, string description) =>
            new() { Group = group, Extension = extension, Description = description, GroupIcon = Icon(group) };

        private static string Icon(string group)
        {
            // The first character of the group, for example "I" for "Images". An empty group gives
            // "?".
            var letter = string.IsNullOrEmpty(group) ? "?" : group.Substring(0, 1);
            var svg = $"<svg xmlns='http://www.w3.org/2000/svg' width='20' height='20'><rect width='20' height='20' rx='4' fill='#3c8dbc'/><text x='10' y='15' font-size='13' text-anchor='middle' fill='white' font-family='sans-serif'>{letter}</text></svg>";
            // Escaping keeps '#', '<' and spaces valid in the URL. An unescaped '#' would start a
            // fragment.
            return "data:image/svg+xml," + Uri.EscapeDataString(svg);
        }

        /// <summary>The extensions the selector lists; a new list each time, so callers may change it.</summary>
        public static List<FileExtensionViewModel> Extensions => new()
        {
            Of("Images", "jpg", "JPEG image"),
            Of("Images", "jpeg", "JPEG image"),
            Of("Images", "png", "PNG image"),
            Of("Images", "gif", "GIF image"),
            Of("Images", "bmp", "Bitmap image"),
            Of("Images", "svg", "SVG vector image"),
            Of("Images", "webp", "WebP image"),
            Of("Documents", "pdf", "PDF document"),
            Of("Documents", "doc", "Word document (97-2003)"),
            Of("Documents", "docx", "Word document"),
            Of("Documents", "odt", "OpenDocument text"),
            Of("Documents", "rtf", "Rich text"),
            Of("Documents", "txt", "Plain text"),
            Of("Spreadsheets", "xls", "Excel workbook (97-2003)"),
            Of("Spreadsheets", "xlsx", "Excel workbook"),
            Of("Spreadsheets", "ods", "OpenDocument spreadsheet"),
            Of("Spreadsheets", "csv", "Comma separated values"),
            Of("Presentations", "ppt", "PowerPoint presentation (97-2003)"),
            Of("Presentations", "pptx", "PowerPoint presentation"),
            Of("Data", "json", "JSON data"),
            Of("Data", "xml", "XML data"),
            Of("Archives", "zip", "ZIP archive"),
            Of("Archives", "7z", "7-Zip archive"),
            Of("Audio", "mp3", "MP3 audio"),
            Of("Audio", "wav", "WAV audio"),
            Of("Video", "mp4", "MP4 video"),
            Of("Video", "webm", "WebM video"),
        };
    }
}
