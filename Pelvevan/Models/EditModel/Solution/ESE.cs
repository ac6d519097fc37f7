// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "ESE")]
    [XmlType(TypeName = "SolutionESE")]
    public partial class ESE : BaseEditModel
    {
        /// <summary>
        /// All setters in this class store the value and call PropertyChange() every time, even
        /// when the value is unchanged.
        /// </summary>
        private string _identifier;
        [XmlElement(ElementName = "Identifier")]
        public string Identifier { get => _identifier; set { _identifier = value; PropertyChange(); } }

        /// <summary>
        /// AuthenticationMode is free text, and no set of allowed values is enforced here. Any
        /// string is accepted, including null when the element is missing.
        /// </summary>
        private string _authenticationMode;
        [XmlElement(ElementName = "AuthenticationMode")]
        public string AuthenticationMode { get => _authenticationMode; set { _authenticationMode = value; PropertyChange(); } }

        private string _oleDBConnectionString;
        [XmlElement(ElementName = "OleDBConnectionString")]
        public string OleDBConnectionString { get => _oleDBConnectionString; set { _oleDBConnectionString = value; PropertyChange(); } }

        /// <summary>
        /// OleDBType is likewise unchecked text, stored apart from the connection string, so
        /// nothing here keeps the two consistent.
        /// </summary>
        private string _oleDBType;
        [XmlElement(ElementName = "OleDBType")]
        public string OleDBType { get => _oleDBType; set { _oleDBType = value; PropertyChange(); } }

        /// <summary>
        /// Registered is a bool here, so XmlSerializer reads the element as xs:boolean. "true" or
        /// "1" and "false" or "0" load, and a missing element gives false. Other text, such as
        /// "yes", makes deserialization throw. EOLRest keeps its Registered as a string instead.
        /// </summary>
        private bool _registered;
        [XmlElement(ElementName = "Registered")]
        public bool Registered { get => _registered; set { _registered = value; PropertyChange(); } }

        private string _serviceDomain;
        [XmlElement(ElementName = "ServiceDomain")]
        public string ServiceDomain { get => _serviceDomain; set { _serviceDomain = value; PropertyChange(); } }

        private string _servicePassword;
        [XmlElement(ElementName = "ServicePassword")]
        public string ServicePassword { get => _servicePassword; set { _servicePassword = value; PropertyChange(); } }

        private string _serviceURL;
        [XmlElement(ElementName = "ServiceURL")]
        public string ServiceURL { get => _serviceURL; set { _serviceURL = value; PropertyChange(); } }

        private string _serviceUserName;
        [XmlElement(ElementName = "ServiceUserName")]
        public string ServiceUserName { get => _serviceUserName; set { _serviceUserName = value; PropertyChange(); } }

        /// <summary>
        /// The last four elements (SynergyVirtualDir, SynergyRootDir, PelvevanEntityServerAddress
        /// and BasePath) share their names and string type with ESCRepository and ESERepository,
        /// but here they are declared in a different order.
        /// </summary>
        private string _synergyVirtualDir;
        [XmlElement(ElementName = "SynergyVirtualDir")]
        public string SynergyVirtualDir { get => _synergyVirtualDir; set { _synergyVirtualDir = value; PropertyChange(); } }

        private string _synergyRootDir;
        [XmlElement(ElementName = "SynergyRootDir")]
        public string SynergyRootDir { get => _synergyRootDir; set { _synergyRootDir = value; PropertyChange(); } }

        private string _pelvevanEntityServerAddress;
        [XmlElement(ElementName = "PelvevanEntityServerAddress")]
        public string PelvevanEntityServerAddress { get => _pelvevanEntityServerAddress; set { _pelvevanEntityServerAddress = value; PropertyChange(); } }

        private string _basePath;
        [XmlElement(ElementName = "BasePath")]
        public string BasePath { get => _basePath; set { _basePath = value; PropertyChange(); } }
    }
}
