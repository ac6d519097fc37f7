// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "Input")]
    [XmlType(TypeName = "BusinessEntityInput")]
    public partial class Input : BaseEditModel
    {
        /// <summary>
        /// These three bools are separate attributes: always written, and false when a loaded
        /// element omits them. Showing a field on add and on update is therefore chosen
        /// independently.
        /// </summary>
        private bool _showOnAddNew;
        [XmlAttribute(AttributeName = "showOnAddNew")]
        public bool ShowOnAddNew { get => _showOnAddNew; set { _showOnAddNew = value; PropertyChange(); } }

        private bool _showOnUpdate;
        [XmlAttribute(AttributeName = "showOnUpdate")]
        public bool ShowOnUpdate { get => _showOnUpdate; set { _showOnUpdate = value; PropertyChange(); } }

        private bool _editableOnUpdate;
        [XmlAttribute(AttributeName = "editableOnUpdate")]
        public bool EditableOnUpdate { get => _editableOnUpdate; set { _editableOnUpdate = value; PropertyChange(); } }

        /// <summary>
        /// ReadOnly is a string rather than a bool, with "false" as its default. Because of
        /// DefaultValue("false"), XmlSerializer omits the attribute when the value is "false". A
        /// missing attribute on load keeps the initializer, so "false" survives a round trip, and
        /// any other text is stored as is.
        /// </summary>
        private string _readOnly = "false";
        [XmlAttribute(AttributeName = "readOnly")]
        [System.ComponentModel.DefaultValue("false")]
        public string ReadOnly { get => _readOnly; set { _readOnly = value; PropertyChange(); } }

        private string _entryHelper;
        [XmlAttribute(AttributeName = "entryHelper")]
        public string EntryHelper { get => _entryHelper; set { _entryHelper = value; PropertyChange(); } }

        /// <summary>
        /// XmlIgnore keeps this out of the XML in favour of MaxValueXml. It is not JsonIgnore'd, so
        /// JSON carries the double? directly while XML carries the invariant-culture string. For
        /// example, 2.5 is written as "2.5" even under a culture that uses a decimal comma. Loading
        /// goes through this setter, so PropertyChange also fires on read.
        /// </summary>
        private double? _maxValue;
        [XmlIgnore]
        public double? MaxValue { get => _maxValue; set { _maxValue = value; PropertyChange(); } }

        /// <summary>XML form of MaxValue (invariant culture; absent when MaxValue is null).</summary>
        [XmlAttribute(AttributeName = "maxValue")]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreSearch]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string MaxValueXml { get => MaxValue?.ToString(System.Globalization.CultureInfo.InvariantCulture); set => MaxValue = string.IsNullOrEmpty(value) ? null : double.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }

        /// <summary>
        /// MinValue works the same way as MaxValue. An empty or absent minValue reads as null, and
        /// a non-numeric one makes double.Parse throw while the XML is read. The two bounds are set
        /// independently of each other.
        /// </summary>
        private double? _minValue;
        [XmlIgnore]
        public double? MinValue { get => _minValue; set { _minValue = value; PropertyChange(); } }

        /// <summary>XML form of MinValue (invariant culture; absent when MinValue is null).</summary>
        [XmlAttribute(AttributeName = "minValue")]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreSearch]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string MinValueXml { get => MinValue?.ToString(System.Globalization.CultureInfo.InvariantCulture); set => MinValue = string.IsNullOrEmpty(value) ? null : double.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }

        /// <summary>
        /// PrecisionValue is an int attribute that is always written. It is 0 when never set or
        /// when the attribute is missing on load.
        /// </summary>
        private int _precisionValue;
        [XmlAttribute(AttributeName = "precisionValue")]
        public int PrecisionValue { get => _precisionValue; set { _precisionValue = value; PropertyChange(); } }

        /// <summary>
        /// ReadOnlyMethod is null when there is no ReadOnlyMethod element. It is kept next to the
        /// ReadOnly string, and nothing here combines the two.
        /// </summary>
        private MethodCallerAction _readOnlyMethod;
        [XmlElement(ElementName = "ReadOnlyMethod")]
        public MethodCallerAction ReadOnlyMethod { get => _readOnlyMethod; set => SetValue(ref _readOnlyMethod, value); }

        private bool _isCurrency;
        [XmlAttribute(AttributeName = "isCurrency")]
        public bool IsCurrency { get => _isCurrency; set { _isCurrency = value; PropertyChange(); } }
    }
}
