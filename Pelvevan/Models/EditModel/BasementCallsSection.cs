// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "BasementCalls")]
    public partial class BasementCallsSection : BaseEditModel
    {
        private ObservableCollection<Pelvevan.Models.EditModel.BasementCalls.BasementCallEditModel> _basementCall;
        [XmlElement(ElementName = "BasementCall")]
        public ObservableCollection<Pelvevan.Models.EditModel.BasementCalls.BasementCallEditModel> BasementCall { get => _basementCall ??= TrackCollection(new ObservableCollection<Pelvevan.Models.EditModel.BasementCalls.BasementCallEditModel>()); set => SetObservableCollection(ref _basementCall, value, ObservableCollectionChanged); }
    }
}
