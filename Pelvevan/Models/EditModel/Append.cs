// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "Append")]
    public partial class Append : BaseEditModel
    {
        private string _fieldName;
        [XmlAttribute(AttributeName = "fieldName")]
        public string FieldName { get => _fieldName; set { _fieldName = value; PropertyChange(); } }

        private string _fieldValue;
        [XmlAttribute(AttributeName = "fieldValue")]
        public string FieldValue { get => _fieldValue; set { _fieldValue = value; PropertyChange(); } }

        private string _dataType;
        [XmlAttribute(AttributeName = "dataType")]
        public string DataType { get => _dataType; set { _dataType = value; PropertyChange(); } }

        private string _operator;
        [XmlAttribute(AttributeName = "operator")]
        public string Operator { get => _operator; set { _operator = value; PropertyChange(); } }
    }
}
