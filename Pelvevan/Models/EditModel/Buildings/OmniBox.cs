// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.Buildings
{
    [XmlRoot(ElementName = "OmniBox")]
    [XmlType(TypeName = "BuildingsOmniBox")]
    public partial class OmniBox : BaseEditModel
    {
        private List<BSearch> _search = new List<BSearch>();
        [XmlElement(ElementName = "Search")]
        public List<BSearch> Search { get => _search; set => SetValue(ref _search, value); }
    }
}
