// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "ExternalAuthentication")]
    [XmlType(TypeName = "SolutionExternalAuthentication")]
    public partial class ExternalAuthentication : BaseEditModel
    {
        private ObservableCollection<OAuth2Authentication> _oAuthAuthentications;
        [XmlElement(ElementName = "OAuth2Authentication")]
        public ObservableCollection<OAuth2Authentication> OAuthAuthentications { get => _oAuthAuthentications ??= TrackCollection(new ObservableCollection<OAuth2Authentication>()); set => SetObservableCollection(ref _oAuthAuthentications, value, ObservableCollectionChanged); }
    }
}
