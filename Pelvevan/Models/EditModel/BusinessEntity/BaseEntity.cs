// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    /// <summary>
    /// A base entity as used inside a business entity, with the properties shown from it.
    /// </summary>
    [XmlRoot(ElementName = "BaseEntity")]
    [XmlType(TypeName = "BusinessEntityBaseEntity")]
    public partial class BaseEntity : BaseEditModel
    {
        /// <summary>
        /// Each simple attribute setter below calls PropertyChange, so an attached tracker is
        /// marked changed on every set, even when the value stays the same; SetValue, by contrast,
        /// records a change only when the value differs.
        /// </summary>
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _version;
        [XmlAttribute(AttributeName = "version")]
        public string Version { get => _version; set { _version = value; PropertyChange(); } }

        private string _behaviour;
        [XmlAttribute(AttributeName = "behaviour")]
        public string Behaviour { get => _behaviour; set { _behaviour = value; PropertyChange(); } }

        private string _domain;
        [XmlAttribute(AttributeName = "domain")]
        public string Domain { get => _domain; set { _domain = value; PropertyChange(); } }

        private string _addNewMode;
        [XmlAttribute(AttributeName = "addNewMode")]
        public string AddNewMode { get => _addNewMode; set { _addNewMode = value; PropertyChange(); } }

        private string _deleteMode;
        [XmlAttribute(AttributeName = "deleteMode")]
        public string DeleteMode { get => _deleteMode; set { _deleteMode = value; PropertyChange(); } }

        /// <summary>
        /// When the XML has no crudPosition attribute, this keeps the int default of 0.
        /// </summary>
        private int _crudPosition;
        [XmlAttribute(AttributeName = "crudPosition")]
        public int CrudPosition { get => _crudPosition; set { _crudPosition = value; PropertyChange(); } }

        /// <summary>
        /// The getter never returns null: on first read it creates an empty collection and
        /// subscribes it through TrackCollection, so items added later get the tracker and are
        /// recorded. The setter uses SetObservableCollection, which moves that handler to the new
        /// collection, attaches the tracker to the new collection's items and records the change.
        /// </summary>
        private ObservableCollection<Property> _property;
        [XmlElement(ElementName = "Property")]
        public ObservableCollection<Property> Property { get => _property ??= TrackCollection(new ObservableCollection<Property>()); set => SetObservableCollection(ref _property, value, ObservableCollectionChanged); }
    }
}
