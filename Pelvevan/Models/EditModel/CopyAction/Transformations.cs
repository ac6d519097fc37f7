// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.EditModel.CopyAction
{
    [XmlRoot(ElementName = "Transformations")]
    [XmlType(TypeName = "CopyActionTransformations")]
    public partial class Transformations : BaseEditModel
    {
        private ObservableCollection<Transformation> _transformation;
        [XmlElement(ElementName = "Transformation")]
        public ObservableCollection<Transformation> Transformation { get => _transformation ??= TrackCollection(new ObservableCollection<Transformation>()); set => SetObservableCollection(ref _transformation, value, ObservableCollectionChanged); }
    }
}
