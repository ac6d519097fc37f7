// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    /// <summary>
    /// A base entity: a table (OleDB) or an OData resource with its properties.
    /// </summary>
    [XmlRoot(ElementName = "BaseEntity")]
    public partial class BaseEntityEditModel : BaseComponentEditModel
    {
        /// <summary>
        /// BusinessEntityEditModel.GetBaseProperty matches each BaseEntity reference's Name against
        /// this Name to put the Main one first. A model whose name no reference matches is still
        /// searched, but only after the referenced ones.
        /// </summary>
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _businessObjectName;
        [XmlAttribute(AttributeName = "businessObjectName")]
        public string BusinessObjectName { get => _businessObjectName; set { _businessObjectName = value; PropertyChange(); } }

        private string _version;
        [XmlAttribute(AttributeName = "version")]
        public string Version { get => _version; set { _version = value; PropertyChange(); } }

        /// <summary>
        /// The domain attribute is held here as a plain string, apart from the Domain element
        /// below. Neither setter touches the other, so both can be present and differ.
        /// </summary>
        private string __Domain;
        [XmlAttribute(AttributeName = "domain")]
        public string _Domain { get => __Domain; set { __Domain = value; PropertyChange(); } }

        private Domain _domain;
        [XmlElement(ElementName = "Domain")]
        public Domain Domain { get => _domain; set => SetValue(ref _domain, value); }

        /// <summary>
        /// GetBaseProperty reads Properties.Property to find a matching BaseEntityPropertyName and
        /// treats a null Properties as having no properties. A base entity read without a
        /// Properties element is therefore simply skipped by that lookup.
        /// </summary>
        private Properties _properties;
        [XmlElement(ElementName = "Properties")]
        public Properties Properties { get => _properties; set => SetValue(ref _properties, value); }

        /// <summary>
        /// This and the members below are editor state only. XmlIgnore and JsonIgnore keep them out
        /// of the XML and out of Newtonsoft JSON, so they come back at their defaults after a save
        /// and reload or a JSON round trip.
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsSelected { get; set; }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public string ControllerName { get; set; }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public string ControllerListName { get; set; }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool CreateController { get; set; }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool NameIsValid { get; set; }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public string InvalidNameErrror { get; set; }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool InvalidControllerName { get; set; }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public string InvalidControllerNameError { get; set; }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool InvalidControllerListName { get; set; }

        /// <summary>
        /// This property has no initializer, so it stays null until something assigns it.
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public List<DbColumnInfo> DbColumnInfos { get; set; }
    }
}
