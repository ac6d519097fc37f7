// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "PanoramioDomains")]
    [XmlType(TypeName = "SolutionPanoramioDomainsSection")]
    public partial class PanoramioDomainsSection : BaseEditModel
    {
        private ObservableCollection<string> _panoramio;
        [XmlElement(ElementName = "Panoramio")]
        public ObservableCollection<string> Panoramio { get => _panoramio ??= TrackCollection(new ObservableCollection<string>()); set => SetObservableCollection(ref _panoramio, value, ObservableCollectionChanged); }
    }
}
