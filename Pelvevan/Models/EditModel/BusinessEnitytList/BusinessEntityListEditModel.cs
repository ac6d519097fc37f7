// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.BusinessEnitytList
{
    /// <summary>
    /// A list (grid) configuration of a business entity.
    /// </summary>
    [XmlRoot(ElementName = "BusinessEntityList")]
    [XmlType(TypeName = "BusinessEnitytListBusinessEntityListEditModel")]
    public partial class BusinessEntityListEditModel : BaseComponentEditModel
    {
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _businessEntityName;
        [XmlAttribute(AttributeName = "businessEntityName")]
        public string BusinessEntityName { get => _businessEntityName; set { _businessEntityName = value; PropertyChange(); } }

        private string _version;
        [XmlAttribute(AttributeName = "version")]
        public string Version { get => _version; set { _version = value; PropertyChange(); } }
    }
}
