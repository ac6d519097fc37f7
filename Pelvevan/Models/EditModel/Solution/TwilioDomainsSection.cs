// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "TwilioDomains")]
    [XmlType(TypeName = "SolutionTwilioDomainsSection")]
    public partial class TwilioDomainsSection : BaseEditModel
    {
        private ObservableCollection<Twilio> _twilio;
        [XmlElement(ElementName = "Twilio")]
        public ObservableCollection<Twilio> Twilio { get => _twilio ??= TrackCollection(new ObservableCollection<Twilio>()); set => SetObservableCollection(ref _twilio, value, ObservableCollectionChanged); }
    }
}
