// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "ESCRepositoryDomains")]
    [XmlType(TypeName = "SolutionESCRepositoryDomainsSection")]
    public partial class ESCRepositoryDomainsSection : BaseEditModel
    {
        private ObservableCollection<ESCRepository> _eSCRepository;
        [XmlElement(ElementName = "ESCRepository")]
        public ObservableCollection<ESCRepository> ESCRepository { get => _eSCRepository ??= TrackCollection(new ObservableCollection<ESCRepository>()); set => SetObservableCollection(ref _eSCRepository, value, ObservableCollectionChanged); }
    }
}
