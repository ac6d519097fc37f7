// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.Lookup
{
    [XmlRoot(ElementName = "Append")]
    [XmlType(TypeName = "LookupLookupAppend")]
    public partial class LookupAppend : BaseEditModel
    {
        /// <summary>
        /// The same type is the entry of the Select, Where and OrderBy lists.
        /// LookUpEditModel.GetColumns adds each Select entry's FieldName to the columns after the
        /// key and display columns, skipping blank and repeated names.
        /// </summary>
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

        /// <summary>
        /// ToggleOrderMode changes only OrderDirection, so this string keeps its value.
        /// </summary>
        private string _direction;
        [XmlAttribute(AttributeName = "direction")]
        public string Direction { get => _direction; set { _direction = value; PropertyChange(); } }

        /// <summary>
        /// Written as the enum member's name; an absent attribute reads back as the enum's zero
        /// value. ToggleOrderMode sets Descending when this is Ascending, and Ascending for any
        /// other value.
        /// </summary>
        private Pelvevan.Models.Enums.OrderModes _orderDirection;
        [XmlAttribute(AttributeName = "orderDirection")]
        public Pelvevan.Models.Enums.OrderModes OrderDirection { get => _orderDirection; set { _orderDirection = value; PropertyChange(); } }

        /// <summary>
        /// Neither XmlSerializer nor Newtonsoft stores it, so it is not saved, and a copy made by
        /// LookUpEditModel.Clone has it null.
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public string TestInput { get; set; }

        private string _columnHeaderText;
        [XmlAttribute(AttributeName = "columnHeaderText")]
        public string ColumnHeaderText { get => _columnHeaderText; set { _columnHeaderText = value; PropertyChange(); } }
    }
}
