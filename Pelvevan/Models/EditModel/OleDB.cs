// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "OleDB")]
    public partial class OleDB : BaseEditModel
    {
        /// <summary>
        /// Every scalar member below follows one pattern: a backing field read by the getter, and a
        /// setter that stores the value without comparing it and then calls PropertyChange. The
        /// AttributeName string, not the property name, is what appears in the XML, so renaming a
        /// property keeps old files readable while changing an AttributeName breaks them. A string
        /// left null is omitted from the written element, and an absent attribute leaves the field
        /// null on load.
        /// </summary>
        private string _oleDBIdentifier;
        [XmlAttribute(AttributeName = "oleDBIdentifier")]
        public string OleDBIdentifier { get => _oleDBIdentifier; set { _oleDBIdentifier = value; PropertyChange(); } }

        private string _identifier;
        [XmlAttribute(AttributeName = "identifier")]
        public string Identifier { get => _identifier; set { _identifier = value; PropertyChange(); } }

        private string _dataTableName;
        [XmlAttribute(AttributeName = "dataTableName")]
        public string DataTableName { get => _dataTableName; set { _dataTableName = value; PropertyChange(); } }

        private string _dataColumnName;
        [XmlAttribute(AttributeName = "dataColumnName")]
        public string DataColumnName { get => _dataColumnName; set { _dataColumnName = value; PropertyChange(); } }

        private string _dataKeyColumnHeader;
        [XmlAttribute(AttributeName = "dataKeyColumnHeader")]
        public string DataKeyColumnHeader { get => _dataKeyColumnHeader; set { _dataKeyColumnHeader = value; PropertyChange(); } }

        private string _dataKeyDataType;
        [XmlAttribute(AttributeName = "dataKeyDataType")]
        public string DataKeyDataType { get => _dataKeyDataType; set { _dataKeyDataType = value; PropertyChange(); } }

        private string _displayCodeDataType;
        [XmlAttribute(AttributeName = "displayCodeDataType")]
        public string DisplayCodeDataType { get => _displayCodeDataType; set { _displayCodeDataType = value; PropertyChange(); } }

        private string _dataSourceName;
        [XmlAttribute(AttributeName = "dataSourceName")]
        public string DataSourceName { get => _dataSourceName; set { _dataSourceName = value; PropertyChange(); } }

        private string _dataKeyColumnName;
        [XmlAttribute(AttributeName = "dataKeyColumnName")]
        public string DataKeyColumnName { get => _dataKeyColumnName; set { _dataKeyColumnName = value; PropertyChange(); } }

        private string _displayCodeColumnName;
        [XmlAttribute(AttributeName = "displayCodeColumnName")]
        public string DisplayCodeColumnName { get => _displayCodeColumnName; set { _displayCodeColumnName = value; PropertyChange(); } }

        private string _displayDataColumnName;
        [XmlAttribute(AttributeName = "displayDataColumnName")]
        public string DisplayDataColumnName { get => _displayDataColumnName; set { _displayDataColumnName = value; PropertyChange(); } }

        private string _displayDataColumnHeader;
        [XmlAttribute(AttributeName = "displayDataColumnHeader")]
        public string DisplayDataColumnHeader { get => _displayDataColumnHeader; set { _displayDataColumnHeader = value; PropertyChange(); } }

        /// <summary>
        /// Unlike the string attributes, this bool is written on every save, as "true" or "false";
        /// when the attribute is missing on load the field keeps its default of false.
        /// </summary>
        private bool _useCalculatedDisplayData;
        [XmlAttribute(AttributeName = "useCalculatedDisplayData")]
        public bool UseCalculatedDisplayData { get => _useCalculatedDisplayData; set { _useCalculatedDisplayData = value; PropertyChange(); } }

        private string _calculatedDisplayDataHeader;
        [XmlAttribute(AttributeName = "calculatedDisplayDataHeader")]
        public string CalculatedDisplayDataHeader { get => _calculatedDisplayDataHeader; set { _calculatedDisplayDataHeader = value; PropertyChange(); } }

        /// <summary>
        /// This is the only child element of this type, and its setter goes through SetValue rather
        /// than the assign-then-PropertyChange pattern. It starts null, stays null when the file
        /// has no QueryExtensions element, and is then left out on save, so readers must check it
        /// before use. The type comes from the Lookup namespace, so its XML shape is defined there.
        /// </summary>
        private Pelvevan.Models.EditModel.Lookup.QueryExtensions _queryExtensions;
        [XmlElement(ElementName = "QueryExtensions")]
        public Pelvevan.Models.EditModel.Lookup.QueryExtensions QueryExtensions { get => _queryExtensions; set => SetValue(ref _queryExtensions, value); }

        /// <summary>
        /// This is declared after the QueryExtensions element, but as an attribute its position
        /// here has no effect on the written XML; only element members are ordered by declaration.
        /// </summary>
        private string _calculatedDisplayData;
        [XmlAttribute(AttributeName = "calculatedDisplayData")]
        public string CalculatedDisplayData { get => _calculatedDisplayData; set { _calculatedDisplayData = value; PropertyChange(); } }
    }
}
