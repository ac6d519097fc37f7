// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "ESCRepository")]
    [XmlType(TypeName = "SolutionESCRepository")]
    public partial class ESCRepository : BaseEditModel
    {
        /// <summary>
        /// Each setter assigns the value and then calls PropertyChange() with no equality check. An
        /// element absent from the XML leaves its string null, while an empty element yields an
        /// empty string.
        /// </summary>
        private string _identifier;
        [XmlElement(ElementName = "Identifier")]
        public string Identifier { get => _identifier; set { _identifier = value; PropertyChange(); } }

        /// <summary>
        /// ESERepository declares the same six element names with the same string types. The two
        /// serialize under different XmlType names (SolutionESCRepository and
        /// SolutionESERepository), so XmlSerializer treats them as distinct types despite their
        /// identical shape.
        /// </summary>
        private string _basePath;
        [XmlElement(ElementName = "BasePath")]
        public string BasePath { get => _basePath; set { _basePath = value; PropertyChange(); } }

        /// <summary>
        /// The connection string is held as one opaque string; nothing here splits or validates it.
        /// </summary>
        private string _oleDBConnectionString;
        [XmlElement(ElementName = "OleDBConnectionString")]
        public string OleDBConnectionString { get => _oleDBConnectionString; set { _oleDBConnectionString = value; PropertyChange(); } }

        private string _pelvevanEntityServerAddress;
        [XmlElement(ElementName = "PelvevanEntityServerAddress")]
        public string PelvevanEntityServerAddress { get => _pelvevanEntityServerAddress; set { _pelvevanEntityServerAddress = value; PropertyChange(); } }

        private string _synergyRootDir;
        [XmlElement(ElementName = "SynergyRootDir")]
        public string SynergyRootDir { get => _synergyRootDir; set { _synergyRootDir = value; PropertyChange(); } }

        private string _synergyVirtualDir;
        [XmlElement(ElementName = "SynergyVirtualDir")]
        public string SynergyVirtualDir { get => _synergyVirtualDir; set { _synergyVirtualDir = value; PropertyChange(); } }
    }
}
