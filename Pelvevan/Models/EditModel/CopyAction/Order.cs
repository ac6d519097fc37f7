// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.EditModel.CopyAction
{
    [XmlRoot(ElementName = "Order")]
    [XmlType(TypeName = "CopyActionOrder")]
    public partial class Order : BaseEditModel
    {
        private Pelvevan.Models.Enums.OrderModes _orderMode;
        [XmlAttribute(AttributeName = "orderMode")]
        public Pelvevan.Models.Enums.OrderModes OrderMode { get => _orderMode; set { _orderMode = value; PropertyChange(); } }
    }
}
