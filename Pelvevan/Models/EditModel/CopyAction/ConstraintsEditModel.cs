// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.EditModel.CopyAction
{
    [XmlRoot(ElementName = "Constraints")]
    [XmlType(TypeName = "CopyActionConstraintsEditModel")]
    public partial class ConstraintsEditModel : BaseEditModel
    {
        private ObservableCollection<ConstraintEditModel> _constraint;
        [XmlElement(ElementName = "Constraint")]
        public ObservableCollection<ConstraintEditModel> Constraint { get => _constraint ??= TrackCollection(new ObservableCollection<ConstraintEditModel>()); set => SetObservableCollection(ref _constraint, value, ObservableCollectionChanged); }
    }
}
