// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.BusinessEnitytList;

namespace Pelvevan.Models.EditModel.PelvevanBusinessEntity
{
    [XmlRoot(ElementName = "QueryExtensions")]
    [XmlType(TypeName = "PelvevanBusinessEntityLinkedListQueryExtensions")]
    public partial class LinkedListQueryExtensions : BaseEditModel
    {
        private Where _where;
        [XmlElement(ElementName = "Where")]
        public Where Where { get => _where; set => SetValue(ref _where, value); }

        private OrderBy _orderBy;
        [XmlElement(ElementName = "OrderBy")]
        public OrderBy OrderBy { get => _orderBy; set => SetValue(ref _orderBy, value); }
    }
}
