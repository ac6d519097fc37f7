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
    [XmlRoot(ElementName = "Method")]
    [XmlType(TypeName = "ControllerMethod")]
    public partial class Method : BaseEditModel
    {
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _type;
        [XmlAttribute(AttributeName = "type")]
        public string Type { get => _type; set { _type = value; PropertyChange(); } }

        private string _origin;
        [XmlAttribute(AttributeName = "origin")]
        public string Origin { get => _origin; set { _origin = value; PropertyChange(); } }
    }
}
