// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.Buildings
{
    [XmlRoot(ElementName = "Search")]
    [XmlType(TypeName = "BuildingsBSearch")]
    public partial class BSearch : BaseEditModel
    {
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _businessController;
        [XmlAttribute(AttributeName = "businessController")]
        public string BusinessController { get => _businessController; set { _businessController = value; PropertyChange(); } }

        private string _property;
        [XmlAttribute(AttributeName = "property")]
        public string Property { get => _property; set { _property = value; PropertyChange(); } }
    }
}
