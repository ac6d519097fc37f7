// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.Lookup
{
    /// <summary>
    /// A lookup: a list of code/description pairs read from an OleDB table or an OData resource.
    /// </summary>
    [XmlRoot(ElementName = "LookUp")]
    [XmlType(TypeName = "LookupLookUpEditModel")]
    public partial class LookUpEditModel : BaseComponentEditModel
    {
        private string _id;
        [XmlAttribute(AttributeName = "id")]
        public string Id { get => _id; set { _id = value; PropertyChange(); } }

        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _expandWidth;
        [XmlAttribute(AttributeName = "expandWidth")]
        public string ExpandWidth { get => _expandWidth; set { _expandWidth = value; PropertyChange(); } }

        private Domain _domain;
        [XmlElement(ElementName = "Domain")]
        public Domain Domain { get => _domain; set => SetValue(ref _domain, value); }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public bool IsSelected { get; set; }

        private bool _allowCreate;
        [XmlAttribute(AttributeName = "allowCreate")]
        public bool AllowCreate { get => _allowCreate; set { _allowCreate = value; PropertyChange(); } }
    }
}
