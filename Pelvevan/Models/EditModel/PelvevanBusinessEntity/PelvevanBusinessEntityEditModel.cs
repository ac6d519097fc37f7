// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.BusinessEnitytList;

namespace Pelvevan.Models.EditModel.PelvevanBusinessEntity
{
    /// <summary>
    /// A pelvevan business entity: the business entity a controller works on, with the lists linked into it.
    /// </summary>
    [XmlRoot(ElementName = "PelvevanBusinessEntity")]
    [XmlType(TypeName = "PelvevanBusinessEntityPelvevanBusinessEntityEditModel")]
    public partial class PelvevanBusinessEntityEditModel : BaseComponentEditModel
    {
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _businessEntityName;
        [XmlAttribute(AttributeName = "businessEntityName")]
        public string BusinessEntityName { get => _businessEntityName; set { _businessEntityName = value; PropertyChange(); } }

        private string _pelvevanBusinessEntityListName;
        [XmlAttribute(AttributeName = "pelvevanBusinessEntityListName")]
        public string PelvevanBusinessEntityListName { get => _pelvevanBusinessEntityListName; set { _pelvevanBusinessEntityListName = value; PropertyChange(); } }

        private LinkedLists _linkedLists;
        [XmlElement(ElementName = "LinkedLists")]
        public LinkedLists LinkedLists { get => _linkedLists; set => SetValue(ref _linkedLists, value); }

        private string _version;
        [XmlAttribute(AttributeName = "version")]
        public string Version { get => _version; set { _version = value; PropertyChange(); } }

        /// <summary>The business entity named by BusinessEntityName, resolved by the editor.</summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public BusinessEntityEditModel BusinessEntity { get; set; }

        /// <summary>The list named by PelvevanBusinessEntityListName, resolved by the editor.</summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public BusinessEntityListEditModel BusinessEntityList { get; set; }
    }
}
