// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "BusinessEntityLists")]
    public partial class BusinessEntityListsSection : BaseEditModel
    {
        private ObservableCollection<Pelvevan.Models.EditModel.BusinessEnitytList.BusinessEntityListEditModel> _businessEntityList;
        [XmlElement(ElementName = "BusinessEntityList")]
        public ObservableCollection<Pelvevan.Models.EditModel.BusinessEnitytList.BusinessEntityListEditModel> BusinessEntityList { get => _businessEntityList ??= TrackCollection(new ObservableCollection<Pelvevan.Models.EditModel.BusinessEnitytList.BusinessEntityListEditModel>()); set => SetObservableCollection(ref _businessEntityList, value, ObservableCollectionChanged); }
    }
}
