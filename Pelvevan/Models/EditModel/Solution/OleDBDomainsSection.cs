// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "OleDBDomains")]
    [XmlType(TypeName = "SolutionOleDBDomainsSection")]
    public partial class OleDBDomainsSection : BaseEditModel
    {
        private ObservableCollection<Pelvevan.Models.EditModel.OleDB> _oleDB;
        [XmlElement(ElementName = "OleDB")]
        public ObservableCollection<Pelvevan.Models.EditModel.OleDB> OleDB { get => _oleDB ??= TrackCollection(new ObservableCollection<Pelvevan.Models.EditModel.OleDB>()); set => SetObservableCollection(ref _oleDB, value, ObservableCollectionChanged); }
    }
}
