// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.Buildings
{
    [XmlRoot(ElementName = "Security")]
    [XmlType(TypeName = "BuildingsBSecurity")]
    public partial class BSecurity : BaseEditModel
    {
        private string _domain;
        [XmlAttribute(AttributeName = "domain")]
        public string Domain { get => _domain; set { _domain = value; PropertyChange(); } }

        private string _identifier;
        [XmlAttribute(AttributeName = "identifier")]
        public string Identifier { get => _identifier; set { _identifier = value; PropertyChange(); } }

        private string _method;
        [XmlAttribute(AttributeName = "method")]
        public string Method { get => _method; set { _method = value; PropertyChange(); } }
    }
}
