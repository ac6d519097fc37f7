// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "ESEDomains")]
    [XmlType(TypeName = "SolutionESEDomainsSection")]
    public partial class ESEDomainsSection : BaseEditModel
    {
        private ObservableCollection<ESE> _eSE;
        [XmlElement(ElementName = "ESE")]
        public ObservableCollection<ESE> ESE { get => _eSE ??= TrackCollection(new ObservableCollection<ESE>()); set => SetObservableCollection(ref _eSE, value, ObservableCollectionChanged); }
    }
}
