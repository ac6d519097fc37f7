// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "BusinessEntities")]
    public partial class BusinessEntitiesSection : BaseEditModel
    {
        private ObservableCollection<Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel> _businessEntity;
        [XmlElement(ElementName = "BusinessEntity")]
        public ObservableCollection<Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel> BusinessEntity { get => _businessEntity ??= TrackCollection(new ObservableCollection<Pelvevan.Models.EditModel.BusinessEntity.BusinessEntityEditModel>()); set => SetObservableCollection(ref _businessEntity, value, ObservableCollectionChanged); }
    }
}
