/*
 * Renders an XmlDocument as two-space-indented XML text, keeping the XML declaration only when the
 * document starts with one.
 */
using System.IO;
using System.Text;
using System.Xml;

namespace Pelvevan.Extensions
{
    public static class XmlDocumentExtensions
    {
        /// <summary>The document as indented XML text (empty for a null or empty document).</summary>
        public static string ToFormattedString(this XmlDocument document)
        {
            // A document without a root element gives an empty string, not a lone declaration.
            if (document?.DocumentElement == null) return string.Empty;
            var settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "  ",
                OmitXmlDeclaration = document.FirstChild is not XmlDeclaration,
                Encoding = new UTF8Encoding(false),
            };
            using var text = new StringWriter();
            // The writer is disposed before the text is read, so everything it buffered reaches
            // the StringWriter.
            using (var writer = XmlWriter.Create(text, settings))
            {
                document.Save(writer);
            }
            return text.ToString();
        }
    }
}
