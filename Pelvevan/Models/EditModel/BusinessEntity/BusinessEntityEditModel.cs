// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    /// <summary>
    /// A business entity: one or more base entities combined, with the properties, methods and security the screens use.
    /// </summary>
    [XmlRoot(ElementName = "BusinessEntity")]
    [XmlType(TypeName = "BusinessEntityBusinessEntityEditModel")]
    public partial class BusinessEntityEditModel : BaseComponentEditModel
    {
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _version;
        [XmlAttribute(AttributeName = "version")]
        public string Version { get => _version; set { _version = value; PropertyChange(); } }

        private string _composition;
        [XmlAttribute(AttributeName = "composition")]
        public string Composition { get => _composition; set { _composition = value; PropertyChange(); } }

        // Always present (the editor reads Security.Create ... without a null check); an entity
        // read without a Security element gets the default one (nothing set).
        private Security _security = new Security();
        [XmlElement(ElementName = "Security")]
        public Security Security { get => _security; set => SetValue(ref _security, value); }

        private ObservableCollection<BaseEntity> _baseEntity;
        [XmlElement(ElementName = "BaseEntity")]
        public ObservableCollection<BaseEntity> BaseEntity { get => _baseEntity ??= TrackCollection(new ObservableCollection<BaseEntity>()); set => SetObservableCollection(ref _baseEntity, value, ObservableCollectionChanged); }

        private Methods _methods = new Methods();
        [XmlElement(ElementName = "Methods")]
        public Methods Methods { get => _methods; set => SetValue(ref _methods, value); }

        private ReplyModeConfiguration _replyModeConfiguration;
        /// <summary>Reply mode (answers shown under their main record, optionally inline); null while not enabled.</summary>
        [XmlElement(ElementName = "ReplyModeConfiguration")]
        public ReplyModeConfiguration ReplyModeConfiguration { get => _replyModeConfiguration; set => SetValue(ref _replyModeConfiguration, value); }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsSelected { get; set; }

        private string _uiName;
        [XmlAttribute(AttributeName = "uiName")]
        public string UiName { get => _uiName; set { _uiName = value; PropertyChange(); } }

        private string _cardTemplate;
        [XmlAttribute(AttributeName = "cardTemplate")]
        public string CardTemplate { get => _cardTemplate; set { _cardTemplate = value; PropertyChange(); } }

        private string _description;
        [XmlAttribute(AttributeName = "description")]
        public string Description { get => _description; set { _description = value; PropertyChange(); } }
    }
}
