// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "LookUps")]
    public partial class LookUpsSection : BaseEditModel
    {
        private ObservableCollection<Pelvevan.Models.EditModel.Lookup.LookUpEditModel> _lookUp;
        [XmlElement(ElementName = "LookUp")]
        public ObservableCollection<Pelvevan.Models.EditModel.Lookup.LookUpEditModel> LookUp { get => _lookUp ??= TrackCollection(new ObservableCollection<Pelvevan.Models.EditModel.Lookup.LookUpEditModel>()); set => SetObservableCollection(ref _lookUp, value, ObservableCollectionChanged); }
    }
}
