// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.Lookup
{
    [XmlRoot(ElementName = "QueryExtensions")]
    [XmlType(TypeName = "LookupQueryExtensions")]
    public partial class QueryExtensions : BaseEditModel
    {
        private LookupSelect _select;
        [XmlElement(ElementName = "Select")]
        public LookupSelect Select { get => _select; set => SetValue(ref _select, value); }

        private LookupWhere _where;
        [XmlElement(ElementName = "Where")]
        public LookupWhere Where { get => _where; set => SetValue(ref _where, value); }

        private LookupOrderBy _orderBy;
        [XmlElement(ElementName = "OrderBy")]
        public LookupOrderBy OrderBy { get => _orderBy; set => SetValue(ref _orderBy, value); }
    }
}
