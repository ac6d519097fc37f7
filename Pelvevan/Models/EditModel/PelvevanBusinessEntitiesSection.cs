// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "PelvevanBusinessEntities")]
    public partial class PelvevanBusinessEntitiesSection : BaseEditModel
    {
        private ObservableCollection<Pelvevan.Models.EditModel.PelvevanBusinessEntity.PelvevanBusinessEntityEditModel> _pelvevanBusinessEntity;
        [XmlElement(ElementName = "PelvevanBusinessEntity")]
        public ObservableCollection<Pelvevan.Models.EditModel.PelvevanBusinessEntity.PelvevanBusinessEntityEditModel> PelvevanBusinessEntity { get => _pelvevanBusinessEntity ??= TrackCollection(new ObservableCollection<Pelvevan.Models.EditModel.PelvevanBusinessEntity.PelvevanBusinessEntityEditModel>()); set => SetObservableCollection(ref _pelvevanBusinessEntity, value, ObservableCollectionChanged); }
    }
}
