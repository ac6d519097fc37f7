// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "Parameters")]
    [XmlType(TypeName = "BusinessEntityParameters")]
    public partial class Parameters : BaseEditModel
    {
        private ObservableCollection<Parameter> _parameter;
        [XmlElement(ElementName = "Parameter")]
        public ObservableCollection<Parameter> Parameter { get => _parameter ??= TrackCollection(new ObservableCollection<Parameter>()); set => SetObservableCollection(ref _parameter, value, ObservableCollectionChanged); }
    }
}
