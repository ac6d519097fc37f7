// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "Validators")]
    [XmlType(TypeName = "BusinessEntityValidators")]
    public partial class Validators : BaseEditModel
    {
        /// <summary>
        /// The RequiredFieldMethod child is replaced through SetValue rather than PropertyChange. A
        /// null value leaves its element out of the XML.
        /// </summary>
        private MethodCallerAction _requiredFieldMethod;
        [XmlElement(ElementName = "RequiredFieldMethod")]
        public MethodCallerAction RequiredFieldMethod { get => _requiredFieldMethod; set => SetValue(ref _requiredFieldMethod, value); }

        /// <summary>
        /// RequiredField is kept as a string, not a bool, so any text round-trips. It starts as
        /// "false", and the matching DefaultValue makes the XmlSerializer omit the attribute while
        /// the value is exactly "false", so a missing attribute loads back as "false". The setter
        /// does not check this flag against RequiredFieldMethod.
        /// </summary>
        private string _requiredField = "false";
        [XmlAttribute(AttributeName = "requiredField")]
        [System.ComponentModel.DefaultValue("false")]
        public string RequiredField { get => _requiredField; set { _requiredField = value; PropertyChange(); } }

        private string _basementDomain;
        [XmlAttribute(AttributeName = "basementDomain")]
        public string BasementDomain { get => _basementDomain; set { _basementDomain = value; PropertyChange(); } }

        private string _basementDomainIdentifier;
        [XmlAttribute(AttributeName = "basementDomainIdentifier")]
        public string BasementDomainIdentifier { get => _basementDomainIdentifier; set { _basementDomainIdentifier = value; PropertyChange(); } }

        /// <summary>
        /// Unlike RequiredField, ServerValidation is a real bool with no DefaultValue. The
        /// attribute is written as true or false on every save and loads as false when it is
        /// absent.
        /// </summary>
        private bool _serverValidation;
        [XmlAttribute(AttributeName = "serverValidation")]
        public bool ServerValidation { get => _serverValidation; set { _serverValidation = value; PropertyChange(); } }

        private string _serverValidationFunction;
        [XmlAttribute(AttributeName = "serverValidationFunction")]
        public string ServerValidationFunction { get => _serverValidationFunction; set { _serverValidationFunction = value; PropertyChange(); } }

        /// <summary>
        /// A null value leaves this attribute, like the other string attributes, out of the XML.
        /// Every setter raises PropertyChange even when the new value equals the old one.
        /// </summary>
        private string _serverValidationErrorMessage;
        [XmlAttribute(AttributeName = "serverValidationErrorMessage")]
        public string ServerValidationErrorMessage { get => _serverValidationErrorMessage; set { _serverValidationErrorMessage = value; PropertyChange(); } }

        private MethodCallerAction _serverValidationMethod;
        [XmlElement(ElementName = "ServerValidationMethod")]
        public MethodCallerAction ServerValidationMethod { get => _serverValidationMethod; set => SetValue(ref _serverValidationMethod, value); }
    }
}
