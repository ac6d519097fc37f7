// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "Label")]
    [XmlType(TypeName = "BusinessEntityLabel")]
    public partial class Label : BaseEditModel
    {
        /// <summary>
        /// Each scalar setter here stores the value and then calls PropertyChange without comparing
        /// it to the old one, so assigning the value already held still makes the call.
        /// Child-element setters go through SetValue instead. A null string attribute is left out
        /// when XmlSerializer writes, and an absent attribute leaves the field null on reading.
        /// </summary>
        private string _labelText;
        [XmlAttribute(AttributeName = "labelText")]
        public string LabelText { get => _labelText; set { _labelText = value; PropertyChange(); } }

        private string _headerText;
        [XmlAttribute(AttributeName = "headerText")]
        public string HeaderText { get => _headerText; set { _headerText = value; PropertyChange(); } }

        private string _viewType;
        [XmlAttribute(AttributeName = "viewType")]
        public string ViewType { get => _viewType; set { _viewType = value; PropertyChange(); } }

        private string _icon;
        [XmlAttribute(AttributeName = "icon")]
        public string Icon { get => _icon; set { _icon = value; PropertyChange(); } }

        private string _trueIcon;
        [XmlAttribute(AttributeName = "trueIcon")]
        public string TrueIcon { get => _trueIcon; set { _trueIcon = value; PropertyChange(); } }

        private string _falseIcon;
        [XmlAttribute(AttributeName = "falseIcon")]
        public string FalseIcon { get => _falseIcon; set { _falseIcon = value; PropertyChange(); } }

        /// <summary>
        /// Held as text rather than bool, so whatever the attribute holds round-trips unchanged.
        /// The field starts at "false", matching DefaultValue, so XmlSerializer leaves the
        /// attribute out while the value is exactly "false", and a read without the attribute keeps
        /// "false". The comparison is case-sensitive, so "False" is written out.
        /// </summary>
        private string _alwaysShowHeader = "false";
        [XmlAttribute(AttributeName = "alwaysShowHeader")]
        [System.ComponentModel.DefaultValue("false")]
        public string AlwaysShowHeader { get => _alwaysShowHeader; set { _alwaysShowHeader = value; PropertyChange(); } }

        /// <summary>
        /// Element companion of AlwaysShowHeader; this class sets neither from the other, so both
        /// can appear in one document.
        /// </summary>
        private MethodCallerAction _alwaysShowHeaderMethod;
        [XmlElement(ElementName = "AlwaysShowHeaderMethod")]
        public MethodCallerAction AlwaysShowHeaderMethod { get => _alwaysShowHeaderMethod; set => SetValue(ref _alwaysShowHeaderMethod, value); }

        /// <summary>
        /// The same basementDomain/basementDomainIdentifier attribute pair appears on Parameter and
        /// Source, and each class holds its own copy.
        /// </summary>
        private string _basementDomain;
        [XmlAttribute(AttributeName = "basementDomain")]
        public string BasementDomain { get => _basementDomain; set { _basementDomain = value; PropertyChange(); } }

        private string _basementDomainIdentifier;
        [XmlAttribute(AttributeName = "basementDomainIdentifier")]
        public string BasementDomainIdentifier { get => _basementDomainIdentifier; set { _basementDomainIdentifier = value; PropertyChange(); } }

        /// <summary>
        /// DynamicNavigationUrl and the Navigate element are kept side by side; nothing here
        /// chooses between them or fills one from the other.
        /// </summary>
        private string _dynamicNavigationUrl;
        [XmlAttribute(AttributeName = "dynamicNavigationUrl")]
        public string DynamicNavigationUrl { get => _dynamicNavigationUrl; set { _dynamicNavigationUrl = value; PropertyChange(); } }

        private NewNavigationUrl _navigate;
        [XmlElement(ElementName = "Navigate")]
        public NewNavigationUrl Navigate { get => _navigate; set => SetValue(ref _navigate, value); }

        /// <summary>
        /// Stays null unless set. A null child element is not written, and it stays null on reading
        /// when the element is absent.
        /// </summary>
        private BarcodeSettings _barcodeSettings;
        [XmlElement(ElementName = "BarcodeSettings")]
        public BarcodeSettings BarcodeSettings { get => _barcodeSettings; set => SetValue(ref _barcodeSettings, value); }

        private string _controlStyleValidator;
        [XmlAttribute(AttributeName = "controlStyleValidator")]
        public string ControlStyleValidator { get => _controlStyleValidator; set { _controlStyleValidator = value; PropertyChange(); } }

        private string _controlStyleAttribute;
        [XmlAttribute(AttributeName = "controlStyleAttribute")]
        public string ControlStyleAttribute { get => _controlStyleAttribute; set { _controlStyleAttribute = value; PropertyChange(); } }
    }
}
