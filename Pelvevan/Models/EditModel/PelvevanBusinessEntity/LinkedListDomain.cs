// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.BusinessEnitytList;

namespace Pelvevan.Models.EditModel.PelvevanBusinessEntity
{
    [XmlRoot(ElementName = "Domain")]
    [XmlType(TypeName = "PelvevanBusinessEntityLinkedListDomain")]
    public partial class LinkedListDomain : BaseEditModel
    {
        private LinkedListOleDB _oleDB;
        [XmlElement(ElementName = "OleDB")]
        public LinkedListOleDB OleDB { get => _oleDB; set => SetValue(ref _oleDB, value); }
    }
}
