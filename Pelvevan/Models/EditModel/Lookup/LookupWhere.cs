// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.Lookup
{
    [XmlRoot(ElementName = "Where")]
    [XmlType(TypeName = "LookupLookupWhere")]
    public partial class LookupWhere : BaseEditModel
    {
        private ObservableCollection<LookupAppend> _append;
        [XmlElement(ElementName = "Append")]
        public ObservableCollection<LookupAppend> Append { get => _append ??= TrackCollection(new ObservableCollection<LookupAppend>()); set => SetObservableCollection(ref _append, value, ObservableCollectionChanged); }
    }
}
