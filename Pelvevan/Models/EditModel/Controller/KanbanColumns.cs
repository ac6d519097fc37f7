// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.EditModel.CopyAction;

namespace Pelvevan.Models.EditModel.Controller
{
    [XmlRoot(ElementName = "KanbanColumns")]
    [XmlType(TypeName = "ControllerKanbanColumns")]
    public partial class KanbanColumns : BaseEditModel
    {
        private ObservableCollection<KanbanColumn> _columns;
        [XmlElement(ElementName = "Column")]
        public ObservableCollection<KanbanColumn> Columns { get => _columns ??= TrackCollection(new ObservableCollection<KanbanColumn>()); set => SetObservableCollection(ref _columns, value, ObservableCollectionChanged); }
    }
}
