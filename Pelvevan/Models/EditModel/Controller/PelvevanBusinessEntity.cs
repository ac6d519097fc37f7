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
    [XmlRoot(ElementName = "PelvevanBusinessEntity")]
    [XmlType(TypeName = "ControllerPelvevanBusinessEntity")]
    public partial class PelvevanBusinessEntity : BaseEditModel
    {
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _businessEntityName;
        [XmlAttribute(AttributeName = "businessEntityName")]
        public string BusinessEntityName { get => _businessEntityName; set { _businessEntityName = value; PropertyChange(); } }
    }
}
