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
    [XmlRoot(ElementName = "Security")]
    [XmlType(TypeName = "ControllerSecurity")]
    public partial class Security : BaseEditModel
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
