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
    [XmlRoot(ElementName = "Kanban")]
    [XmlType(TypeName = "ControllerKanbanModel")]
    public partial class KanbanModel : BaseEditModel
    {
        private KanbanColumns _kanbanColumns;
        [XmlElement(ElementName = "KanbanColumns")]
        public KanbanColumns KanbanColumns { get => _kanbanColumns; set => SetValue(ref _kanbanColumns, value); }
    }
}
