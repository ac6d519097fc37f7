// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "Property")]
    [XmlType(TypeName = "BusinessEntityProperty")]
    public partial class Property : BaseEditModel
    {
        /// <summary>
        /// FromBaseEntityProperty copies this from the base property. It also uses it as the label
        /// text when the base property has no label or no label text.
        /// </summary>
        private string _baseEntityPropertyName;
        [XmlAttribute(AttributeName = "baseEntityPropertyName")]
        public string BaseEntityPropertyName { get => _baseEntityPropertyName; set { _baseEntityPropertyName = value; PropertyChange(); } }

        private string _synchMasterPropertyName;
        [XmlAttribute(AttributeName = "synchMasterPropertyName")]
        public string SynchMasterPropertyName { get => _synchMasterPropertyName; set { _synchMasterPropertyName = value; PropertyChange(); } }

        /// <summary>
        /// An int attribute with no default, so it is always written. FromBaseEntityProperty leaves
        /// it at 0, as it does UiPriority.
        /// </summary>
        private int _ordinalPosition;
        [XmlAttribute(AttributeName = "ordinalPosition")]
        public int OrdinalPosition { get => _ordinalPosition; set { _ordinalPosition = value; PropertyChange(); } }

        /// <summary>
        /// FromBaseEntityProperty fills Label, Input, Search, List, Domain and Source. A Property
        /// deserialized without one of these elements has that one null.
        /// </summary>
        private Label _label;
        [XmlElement(ElementName = "Label")]
        public Label Label { get => _label; set => SetValue(ref _label, value); }

        private Input _input;
        [XmlElement(ElementName = "Input")]
        public Input Input { get => _input; set => SetValue(ref _input, value); }

        private Search _search;
        [XmlElement(ElementName = "Search")]
        public Search Search { get => _search; set => SetValue(ref _search, value); }

        private List _list;
        [XmlElement(ElementName = "List")]
        public List List { get => _list; set => SetValue(ref _list, value); }

        private Domain _domain;
        [XmlElement(ElementName = "Domain")]
        public Domain Domain { get => _domain; set => SetValue(ref _domain, value); }

        private Source _source;
        [XmlElement(ElementName = "Source")]
        public Source Source { get => _source; set => SetValue(ref _source, value); }

        /// <summary>
        /// Kept apart from BaseEntityPropertyName. FromBaseEntityProperty leaves it null, and a
        /// null string attribute is not written.
        /// </summary>
        private string _businessEntityPropertyName;
        [XmlAttribute(AttributeName = "businessEntityPropertyName")]
        public string BusinessEntityPropertyName { get => _businessEntityPropertyName; set { _businessEntityPropertyName = value; PropertyChange(); } }

        private string _dataType;
        [XmlAttribute(AttributeName = "dataType")]
        public string DataType { get => _dataType; set { _dataType = value; PropertyChange(); } }

        /// <summary>
        /// Same text-flag pattern as Label.AlwaysShowHeader, paired with the HideFromUiMethod
        /// element below. The exact text "false" is omitted on writing.
        /// </summary>
        private string _hideFromUI = "false";
        [XmlAttribute(AttributeName = "hideFromUI")]
        [System.ComponentModel.DefaultValue("false")]
        public string HideFromUI { get => _hideFromUI; set { _hideFromUI = value; PropertyChange(); } }

        private MethodCallerAction _hideFromUiMethod;
        [XmlElement(ElementName = "HideFromUiMethod")]
        public MethodCallerAction HideFromUiMethod { get => _hideFromUiMethod; set => SetValue(ref _hideFromUiMethod, value); }

        private int _uiPriority;
        [XmlAttribute(AttributeName = "uiPriority")]
        public int UiPriority { get => _uiPriority; set { _uiPriority = value; PropertyChange(); } }

        /// <summary>
        /// ToggleOrderMode cycles this value. From null it sets a new Order with Ascending,
        /// Ascending becomes Descending on the same instance, and any other mode clears it to null.
        /// For example, three toggles starting from null give Ascending, then Descending, then
        /// null.
        /// </summary>
        private Pelvevan.Models.EditModel.CopyAction.Order _order;
        [XmlElement(ElementName = "Order")]
        public Pelvevan.Models.EditModel.CopyAction.Order Order { get => _order; set => SetValue(ref _order, value); }

        /// <summary>
        /// FromBaseEntityProperty leaves this null, and it also stays null on reading when the
        /// element is absent.
        /// </summary>
        private Validators _validators;
        [XmlElement(ElementName = "Validators")]
        public Validators Validators { get => _validators; set => SetValue(ref _validators, value); }
    }
}
