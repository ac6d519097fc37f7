// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "ESERepositoryDomains")]
    [XmlType(TypeName = "SolutionESERepositoryDomainsSection")]
    public partial class ESERepositoryDomainsSection : BaseEditModel
    {
        private ObservableCollection<ESERepository> _eSERepository;
        [XmlElement(ElementName = "ESERepository")]
        public ObservableCollection<ESERepository> ESERepository { get => _eSERepository ??= TrackCollection(new ObservableCollection<ESERepository>()); set => SetObservableCollection(ref _eSERepository, value, ObservableCollectionChanged); }
    }
}
