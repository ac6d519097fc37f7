// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "CopyActions")]
    public partial class CopyActionsSection : BaseEditModel
    {
        private ObservableCollection<Pelvevan.Models.EditModel.CopyAction.CopyActionEditModel> _copyAction;
        [XmlElement(ElementName = "CopyAction")]
        public ObservableCollection<Pelvevan.Models.EditModel.CopyAction.CopyActionEditModel> CopyAction { get => _copyAction ??= TrackCollection(new ObservableCollection<Pelvevan.Models.EditModel.CopyAction.CopyActionEditModel>()); set => SetObservableCollection(ref _copyAction, value, ObservableCollectionChanged); }
    }
}
