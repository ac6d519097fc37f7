// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "UpdateSettings")]
    [XmlType(TypeName = "SolutionUpdateSettings")]
    public partial class UpdateSettings : BaseEditModel
    {
        /// <summary>
        /// Each of the four flags below follows one pattern: the field holds the value, and the
        /// setter stores it before calling PropertyChange, so the notice comes after the new value
        /// is in place.
        /// </summary>
        private bool _startPage;
        /// <summary>
        /// Written as a child element holding true or false. When the element is missing on
        /// reading, the field keeps its default of false.
        /// </summary>
        [XmlElement(ElementName = "StartPage")]
        public bool StartPage { get => _startPage; set { _startPage = value; PropertyChange(); } }

        private bool _printTemplates;
        [XmlElement(ElementName = "PrintTemplates")]
        public bool PrintTemplates { get => _printTemplates; set { _printTemplates = value; PropertyChange(); } }

        private bool _exportTemplates;
        [XmlElement(ElementName = "ExportTemplates")]
        public bool ExportTemplates { get => _exportTemplates; set { _exportTemplates = value; PropertyChange(); } }

        private bool _translations;
        /// <summary>
        /// The element name is exactly Translations, which must match the XML that is read back in.
        /// </summary>
        [XmlElement(ElementName = "Translations")]
        public bool Translations { get => _translations; set { _translations = value; PropertyChange(); } }
    }
}
