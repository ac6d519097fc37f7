// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.BusinessEnitytList;

namespace Pelvevan.Models.EditModel.PelvevanBusinessEntity
{
    [XmlRoot(ElementName = "OleDB")]
    [XmlType(TypeName = "PelvevanBusinessEntityLinkedListOleDB")]
    public partial class LinkedListOleDB : BaseEditModel
    {
        private LinkedListQueryExtensions _queryExtensions;
        [XmlElement(ElementName = "QueryExtensions")]
        public LinkedListQueryExtensions QueryExtensions { get => _queryExtensions; set => SetValue(ref _queryExtensions, value); }
    }
}
