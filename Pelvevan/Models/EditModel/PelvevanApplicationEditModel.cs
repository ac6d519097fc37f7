// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    /// <summary>
    /// Root element of Xml/PelvevanApplication.xml.
    /// </summary>
    [XmlRoot(ElementName = "PelvevanApplicationEditModel")]
    public partial class PelvevanApplicationEditModel : BaseEditModel
    {
        /// <summary>
        /// These members are child elements, not attributes, so XmlSerializer writes them in
        /// declaration order, Version first and Solutions last; inserting a new member between them
        /// changes where its element lands in PelvevanApplication.xml. Each string setter stores
        /// the value and then calls PropertyChange.
        /// </summary>
        private string _version;
        [XmlElement(ElementName = "Version")]
        public string Version { get => _version; set { _version = value; PropertyChange(); } }

        private string _customLoginPage;
        [XmlElement(ElementName = "CustomLoginPage")]
        public string CustomLoginPage { get => _customLoginPage; set { _customLoginPage = value; PropertyChange(); } }

        private string _webserviceHost;
        [XmlElement(ElementName = "WebserviceHost")]
        public string WebserviceHost { get => _webserviceHost; set { _webserviceHost = value; PropertyChange(); } }

        private string _webserviceURL;
        [XmlElement(ElementName = "WebserviceURL")]
        public string WebserviceURL { get => _webserviceURL; set { _webserviceURL = value; PropertyChange(); } }

        private bool _useDynamicWebserviceURL;
        [XmlElement(ElementName = "UseDynamicWebserviceURL")]
        public bool UseDynamicWebserviceURL { get => _useDynamicWebserviceURL; set { _useDynamicWebserviceURL = value; PropertyChange(); } }

        /// <summary>
        /// This and Solutions start as new instances, so they are non-null after construction; when
        /// the file lacks the element, the empty instance stays and is written back as an element
        /// on save. Setting either to null through SetValue removes that guarantee.
        /// </summary>
        private UserDatabaseConnectionString _userDatabaseConnectionString = new UserDatabaseConnectionString();
        [XmlElement(ElementName = "UserDatabaseConnectionString")]
        public UserDatabaseConnectionString UserDatabaseConnectionString { get => _userDatabaseConnectionString; set => SetValue(ref _userDatabaseConnectionString, value); }

        private Solutions _solutions = new Solutions();
        [XmlElement(ElementName = "Solutions")]
        public Solutions Solutions { get => _solutions; set => SetValue(ref _solutions, value); }
    }
}
