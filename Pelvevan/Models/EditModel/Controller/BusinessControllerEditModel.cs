// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.EditModel.CopyAction;

namespace Pelvevan.Models.EditModel.Controller
{
    /// <summary>
    /// A business controller: the screens of one pelvevan business entity, its extended methods, sub controllers and kanban.
    /// </summary>
    [XmlRoot(ElementName = "BusinessController")]
    [XmlType(TypeName = "ControllerBusinessControllerEditModel")]
    public partial class BusinessControllerEditModel : BaseComponentEditModel
    {
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private PelvevanBusinessEntities _pelvevanBusinessEntities;
        [XmlElement(ElementName = "PelvevanBusinessEntities")]
        public PelvevanBusinessEntities PelvevanBusinessEntities { get => _pelvevanBusinessEntities; set => SetValue(ref _pelvevanBusinessEntities, value); }

        private ExtendedMethods _extendedMethods;
        [XmlElement(ElementName = "ExtendedMethods")]
        public ExtendedMethods ExtendedMethods { get => _extendedMethods; set => SetValue(ref _extendedMethods, value); }

        private KanbanModel _kanban;
        [XmlElement(ElementName = "Kanban")]
        public KanbanModel Kanban { get => _kanban; set => SetValue(ref _kanban, value); }

        private ObservableCollection<SubController> _subControllers;
        [XmlElement(ElementName = "SubController")]
        public ObservableCollection<SubController> SubControllers { get => _subControllers; set => SetObservableCollection(ref _subControllers, value, ObservableCollectionChanged); }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsSelected { get; set; }

        private string _group;
        [XmlAttribute(AttributeName = "group")]
        public string Group { get => _group; set { _group = value; PropertyChange(); } }

        private string _version;
        [XmlAttribute(AttributeName = "version")]
        public string Version { get => _version; set { _version = value; PropertyChange(); } }

        private string _description;
        [XmlAttribute(AttributeName = "description")]
        public string Description { get => _description; set { _description = value; PropertyChange(); } }

        /// <summary>The pelvevan business entity this controller works on, resolved by the editor (not part of the XML).</summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public PelvevanBusinessEntityEditModel PelvevanBusinessEntity { get; set; }
    }
}
