// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.BusinessEnitytList;

namespace Pelvevan.Models.EditModel.PelvevanBusinessEntity
{
    [XmlRoot(ElementName = "ExcludeProperties")]
    [XmlType(TypeName = "PelvevanBusinessEntityExcludeProperties")]
    public partial class ExcludeProperties : BaseEditModel
    {
    }
}
