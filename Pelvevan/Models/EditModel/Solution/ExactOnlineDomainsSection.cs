// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "ExactOnlineDomains")]
    [XmlType(TypeName = "SolutionExactOnlineDomainsSection")]
    public partial class ExactOnlineDomainsSection : BaseEditModel
    {
        private ObservableCollection<ExactOnline> _exactOnline;
        [XmlElement(ElementName = "ExactOnline")]
        public ObservableCollection<ExactOnline> ExactOnline { get => _exactOnline ??= TrackCollection(new ObservableCollection<ExactOnline>()); set => SetObservableCollection(ref _exactOnline, value, ObservableCollectionChanged); }
    }
}
