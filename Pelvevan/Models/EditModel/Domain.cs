// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    /// <summary>
    /// Where a base entity or lookup reads its data: an OleDB table or an OData resource.
    /// </summary>
    [XmlRoot(ElementName = "Domain")]
    public partial class Domain : BaseEditModel
    {
        private OleDB _oleDB;
        [XmlElement(ElementName = "OleDB")]
        public OleDB OleDB { get => _oleDB; set => SetValue(ref _oleDB, value); }

        private OData _oData;
        [XmlElement(ElementName = "OData")]
        public OData OData { get => _oData; set => SetValue(ref _oData, value); }
    }
}
