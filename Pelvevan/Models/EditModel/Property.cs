// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    /// <summary>
    /// One property (column) of a base entity.
    /// </summary>
    [XmlRoot(ElementName = "Property")]
    public partial class Property : BaseComponentEditModel
    {
        /// <summary>
        /// Each scalar setter in this type stores the value and then calls PropertyChange without
        /// comparing old and new. Each AttributeName is the name used in the XML, so changing one
        /// breaks reading existing files.
        /// </summary>
        private string _baseEntityPropertyName;
        [XmlAttribute(AttributeName = "baseEntityPropertyName")]
        public string BaseEntityPropertyName { get => _baseEntityPropertyName; set { _baseEntityPropertyName = value; PropertyChange(); } }

        private string _dataType;
        [XmlAttribute(AttributeName = "dataType")]
        public string DataType { get => _dataType; set { _dataType = value; PropertyChange(); } }

        /// <summary>
        /// Bool attributes are always written as "true" or "false"; a missing one loads as false,
        /// so a property without primaryKey is not a key.
        /// </summary>
        private bool _primaryKey;
        [XmlAttribute(AttributeName = "primaryKey")]
        public bool PrimaryKey { get => _primaryKey; set { _primaryKey = value; PropertyChange(); } }

        private bool _treatAsBoolean;
        [XmlAttribute(AttributeName = "treatAsBoolean")]
        public bool TreatAsBoolean { get => _treatAsBoolean; set { _treatAsBoolean = value; PropertyChange(); } }

        /// <summary>
        /// A missing ordinalPosition loads as 0, and a value that is not an integer makes loading
        /// the whole document fail.
        /// </summary>
        private int _ordinalPosition;
        [XmlAttribute(AttributeName = "ordinalPosition")]
        public int OrdinalPosition { get => _ordinalPosition; set { _ordinalPosition = value; PropertyChange(); } }

        /// <summary>
        /// Label, Input and Domain are the child elements of a property, written in this order;
        /// each starts null and is left out on save while null. Input carries its own
        /// RevalidateRequested event in the behaviour part, so replacing the Input object here
        /// leaves earlier subscribers on the old instance.
        /// </summary>
        private Label _label;
        [XmlElement(ElementName = "Label")]
        public Label Label { get => _label; set => SetValue(ref _label, value); }

        private Input _input;
        [XmlElement(ElementName = "Input")]
        public Input Input { get => _input; set => SetValue(ref _input, value); }

        private Domain _domain;
        [XmlElement(ElementName = "Domain")]
        public Domain Domain { get => _domain; set => SetValue(ref _domain, value); }

        /// <summary>
        /// This back-reference to the owning base entity is kept out of both XML and Newtonsoft
        /// JSON, so it is null after loading until code sets it; as an auto-property, assigning it
        /// raises no change notification.
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public BaseEntityEditModel BaseEntity { get; set; }

        /// <summary>
        /// Each Property gets its own DbColumnInfo, so this is non-null unless assigned null; it is
        /// not serialized, so its contents do not survive a save and reload.
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public DbColumnInfo DbColumnInfo { get; set; } = new DbColumnInfo();

        private string _dataStorage;
        [XmlAttribute(AttributeName = "dataStorage")]
        public string DataStorage { get => _dataStorage; set { _dataStorage = value; PropertyChange(); } }

        private string _inputMask;
        [XmlAttribute(AttributeName = "inputMask")]
        public string InputMask { get => _inputMask; set { _inputMask = value; PropertyChange(); } }

        private bool _keepUnique;
        [XmlAttribute(AttributeName = "keepUnique")]
        public bool KeepUnique { get => _keepUnique; set { _keepUnique = value; PropertyChange(); } }

        private bool _required;
        [XmlAttribute(AttributeName = "required")]
        public bool Required { get => _required; set { _required = value; PropertyChange(); } }

        private string _valueFormat;
        [XmlAttribute(AttributeName = "valueFormat")]
        public string ValueFormat { get => _valueFormat; set { _valueFormat = value; PropertyChange(); } }

        private bool _isIdentity;
        [XmlAttribute(AttributeName = "isIdentity")]
        public bool IsIdentity { get => _isIdentity; set { _isIdentity = value; PropertyChange(); } }

        /// <summary>
        /// The true and false values are kept as strings and written only when non-null; they sit
        /// beside TreatAsBoolean, but nothing in this type links them.
        /// </summary>
        private string _booleanTrueValue;
        [XmlAttribute(AttributeName = "booleanTrueValue")]
        public string BooleanTrueValue { get => _booleanTrueValue; set { _booleanTrueValue = value; PropertyChange(); } }

        private string _booleanFalseValue;
        [XmlAttribute(AttributeName = "booleanFalseValue")]
        public string BooleanFalseValue { get => _booleanFalseValue; set { _booleanFalseValue = value; PropertyChange(); } }

        private string _dataStorageType;
        [XmlAttribute(AttributeName = "dataStorageType")]
        public string DataStorageType { get => _dataStorageType; set { _dataStorageType = value; PropertyChange(); } }

        private string _dataStorageMethod;
        [XmlAttribute(AttributeName = "dataStorageMethod")]
        public string DataStorageMethod { get => _dataStorageMethod; set { _dataStorageMethod = value; PropertyChange(); } }

        private string _dataStorageFileDirectory;
        [XmlAttribute(AttributeName = "dataStorageFileDirectory")]
        public string DataStorageFileDirectory { get => _dataStorageFileDirectory; set { _dataStorageFileDirectory = value; PropertyChange(); } }

        private string _fileServerEndpoint;
        [XmlAttribute(AttributeName = "fileServerEndpoint")]
        public string FileServerEndpoint { get => _fileServerEndpoint; set { _fileServerEndpoint = value; PropertyChange(); } }

        private bool _storageNamingEncryption;
        [XmlAttribute(AttributeName = "storageNamingEncryption")]
        public bool StorageNamingEncryption { get => _storageNamingEncryption; set { _storageNamingEncryption = value; PropertyChange(); } }

        private string _primaryKeyComposition;
        [XmlAttribute(AttributeName = "primaryKeyComposition")]
        public string PrimaryKeyComposition { get => _primaryKeyComposition; set { _primaryKeyComposition = value; PropertyChange(); } }

        private string _rangeEndProperty;
        [XmlAttribute(AttributeName = "rangeEndProperty")]
        public string RangeEndProperty { get => _rangeEndProperty; set { _rangeEndProperty = value; PropertyChange(); } }

        /// <summary>
        /// XmlSerializer cannot write a Nullable&lt;int&gt; as an attribute, so IdentitySeed is
        /// ignored by XML and IdentitySeedXml carries it. Tracing: identitySeed="42" sets
        /// IdentitySeed to 42; an absent or empty attribute gives null, and null is written as no
        /// attribute. Parsing uses int.Parse with the invariant culture, so "1,000" or "3000000000"
        /// throws instead of loading. Setting the string goes through IdentitySeed, so
        /// PropertyChange fires either way.
        /// </summary>
        private int? _identitySeed;
        [XmlIgnore]
        public int? IdentitySeed { get => _identitySeed; set { _identitySeed = value; PropertyChange(); } }

        /// <summary>XML form of IdentitySeed (invariant culture; absent when IdentitySeed is null).</summary>
        [XmlAttribute(AttributeName = "identitySeed")]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreSearch]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string IdentitySeedXml { get => IdentitySeed?.ToString(System.Globalization.CultureInfo.InvariantCulture); set => IdentitySeed = string.IsNullOrEmpty(value) ? null : int.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }

        /// <summary>
        /// This uses the same pairing as IdentitySeed: IdentityIncrementXml converts to and from
        /// this value, so "5" loads as 5 and null writes no identityIncrement attribute. Code
        /// should set IdentityIncrement, not the string form, which EditorBrowsable hides from
        /// editors.
        /// </summary>
        private int? _identityIncrement;
        [XmlIgnore]
        public int? IdentityIncrement { get => _identityIncrement; set { _identityIncrement = value; PropertyChange(); } }

        /// <summary>XML form of IdentityIncrement (invariant culture; absent when IdentityIncrement is null).</summary>
        [XmlAttribute(AttributeName = "identityIncrement")]
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        [IgnoreSearch]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public string IdentityIncrementXml { get => IdentityIncrement?.ToString(System.Globalization.CultureInfo.InvariantCulture); set => IdentityIncrement = string.IsNullOrEmpty(value) ? null : int.Parse(value, System.Globalization.CultureInfo.InvariantCulture); }

        /// <summary>Identity of this property object while it is edited (not part of the XML).</summary>
        [XmlIgnore]
        public Guid Id { get; set; } = Guid.NewGuid();
    }
}
