// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    /// <summary>
    /// The settings block at the top of a solution file.
    /// </summary>
    [XmlRoot(ElementName = "SolutionSettings")]
    public partial class SolutionSettings : BaseEditModel
    {
        /// <summary>
        /// Every setter here writes its field and then calls PropertyChange without checking for an
        /// unchanged value. The four-argument constructor sets SolutionID, SolutionName,
        /// DefaultLanguageCode and PartnerId through these setters, so PropertyChange runs four
        /// times while the object is built.
        /// </summary>
        private string _solutionFileName;
        [XmlElement(ElementName = "SolutionFileName")]
        public string SolutionFileName { get => _solutionFileName; set { _solutionFileName = value; PropertyChange(); } }

        private string _stylesheet;
        [XmlElement(ElementName = "Stylesheet")]
        public string Stylesheet { get => _stylesheet; set { _stylesheet = value; PropertyChange(); } }

        /// <summary>
        /// The three formats are kept as raw strings; nothing here parses them. A missing element
        /// leaves null and an empty one gives an empty string.
        /// </summary>
        private string _solutionDateFormat;
        [XmlElement(ElementName = "SolutionDateFormat")]
        public string SolutionDateFormat { get => _solutionDateFormat; set { _solutionDateFormat = value; PropertyChange(); } }

        private string _solutionDateTimeFormat;
        [XmlElement(ElementName = "SolutionDateTimeFormat")]
        public string SolutionDateTimeFormat { get => _solutionDateTimeFormat; set { _solutionDateTimeFormat = value; PropertyChange(); } }

        private string _solutionTimeFormat;
        [XmlElement(ElementName = "SolutionTimeFormat")]
        public string SolutionTimeFormat { get => _solutionTimeFormat; set { _solutionTimeFormat = value; PropertyChange(); } }

        /// <summary>
        /// The constructor fills this from its object argument with ToString. A Guid becomes its
        /// 36-character hyphenated text, and a null argument leaves null; PartnerId is filled the
        /// same way.
        /// </summary>
        private string _solutionID;
        [XmlElement(ElementName = "SolutionID")]
        public string SolutionID { get => _solutionID; set { _solutionID = value; PropertyChange(); } }

        private string _solutionName;
        [XmlElement(ElementName = "SolutionName")]
        public string SolutionName { get => _solutionName; set { _solutionName = value; PropertyChange(); } }

        /// <summary>
        /// There is no default here: the parameterless constructor used by XmlSerializer leaves
        /// this null until a DefaultLanguageCode element is read.
        /// </summary>
        private string _defaultLanguageCode;
        [XmlElement(ElementName = "DefaultLanguageCode")]
        public string DefaultLanguageCode { get => _defaultLanguageCode; set { _defaultLanguageCode = value; PropertyChange(); } }

        private string _partnerId;
        [XmlElement(ElementName = "PartnerId")]
        public string PartnerId { get => _partnerId; set { _partnerId = value; PropertyChange(); } }
    }
}
