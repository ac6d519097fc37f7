// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.BusinessEnitytList;

namespace Pelvevan.Models.EditModel.PelvevanBusinessEntity
{
    [XmlRoot(ElementName = "LinkedLists")]
    [XmlType(TypeName = "PelvevanBusinessEntityLinkedLists")]
    public partial class LinkedLists : BaseEditModel
    {
        private ObservableCollection<BusinessEntityList> _businessEntityList;
        [XmlElement(ElementName = "BusinessEntityList")]
        public ObservableCollection<BusinessEntityList> BusinessEntityList { get => _businessEntityList ??= TrackCollection(new ObservableCollection<BusinessEntityList>()); set => SetObservableCollection(ref _businessEntityList, value, ObservableCollectionChanged); }
    }
}
