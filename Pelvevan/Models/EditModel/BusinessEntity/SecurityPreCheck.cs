// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "PreCheck")]
    [XmlType(TypeName = "BusinessEntitySecurityPreCheck")]
    public partial class SecurityPreCheck : BaseEditModel
    {
    }
}
