// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "Properties")]
    public partial class Properties : BaseEditModel
    {
        private ObservableCollection<Property> _property;
        [XmlElement(ElementName = "Property")]
        public ObservableCollection<Property> Property { get => _property ??= TrackCollection(new ObservableCollection<Property>()); set => SetObservableCollection(ref _property, value, ObservableCollectionChanged); }
    }
}
