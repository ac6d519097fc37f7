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
    [XmlRoot(ElementName = "Domain")]
    [XmlType(TypeName = "ControllerExtendedMethodDomain")]
    public partial class ExtendedMethodDomain : BaseEditModel
    {
        private EscRepository _eSCRepository;
        [XmlElement(ElementName = "ESCRepository")]
        public EscRepository ESCRepository { get => _eSCRepository; set => SetValue(ref _eSCRepository, value); }

        private EseRepository _eSERepository;
        [XmlElement(ElementName = "ESERepository")]
        public EseRepository ESERepository { get => _eSERepository; set => SetValue(ref _eSERepository, value); }
    }
}
