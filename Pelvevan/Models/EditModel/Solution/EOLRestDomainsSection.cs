// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "EOLRestDomains")]
    [XmlType(TypeName = "SolutionEOLRestDomainsSection")]
    public partial class EOLRestDomainsSection : BaseEditModel
    {
        private ObservableCollection<EOLRest> _eOLRest;
        [XmlElement(ElementName = "EOLRest")]
        public ObservableCollection<EOLRest> EOLRest { get => _eOLRest ??= TrackCollection(new ObservableCollection<EOLRest>()); set => SetObservableCollection(ref _eOLRest, value, ObservableCollectionChanged); }
    }
}
