// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "ODataDomains")]
    [XmlType(TypeName = "SolutionODataDomainsSection")]
    public partial class ODataDomainsSection : BaseEditModel
    {
        private ObservableCollection<OData> _oData;
        [XmlElement(ElementName = "OData")]
        public ObservableCollection<OData> OData { get => _oData ??= TrackCollection(new ObservableCollection<OData>()); set => SetObservableCollection(ref _oData, value, ObservableCollectionChanged); }
    }
}
