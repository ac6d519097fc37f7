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
    [XmlRoot(ElementName = "PelvevanBusinessEntities")]
    [XmlType(TypeName = "ControllerPelvevanBusinessEntities")]
    public partial class PelvevanBusinessEntities : BaseEditModel
    {
        private PelvevanBusinessEntity _pelvevanBusinessEntity;
        [XmlElement(ElementName = "PelvevanBusinessEntity")]
        public PelvevanBusinessEntity PelvevanBusinessEntity { get => _pelvevanBusinessEntity; set => SetValue(ref _pelvevanBusinessEntity, value); }
    }
}
