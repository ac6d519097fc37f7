// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "BaseEntities")]
    public partial class BaseEntitiesSection : BaseEditModel
    {
        private ObservableCollection<BaseEntityEditModel> _baseEntity;
        [XmlElement(ElementName = "BaseEntity")]
        public ObservableCollection<BaseEntityEditModel> BaseEntity { get => _baseEntity ??= TrackCollection(new ObservableCollection<BaseEntityEditModel>()); set => SetObservableCollection(ref _baseEntity, value, ObservableCollectionChanged); }
    }
}
