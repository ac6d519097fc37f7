// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "Source")]
    [XmlType(TypeName = "BusinessEntitySource")]
    public partial class Source : BaseEditModel
    {
        /// <summary>
        /// FromBaseEntityProperty creates a Source with no values set, so its strings are null and
        /// its bools are false.
        /// </summary>
        private string _dynamicIdentifier;
        [XmlAttribute(AttributeName = "dynamicIdentifier")]
        public string DynamicIdentifier { get => _dynamicIdentifier; set { _dynamicIdentifier = value; PropertyChange(); } }

        /// <summary>
        /// IdentifierType is free text; nothing here limits it to a set of values.
        /// </summary>
        private string _identifierType;
        [XmlAttribute(AttributeName = "identifierType")]
        public string IdentifierType { get => _identifierType; set { _identifierType = value; PropertyChange(); } }

        /// <summary>
        /// OnAddNew and OnUpdate are separate bools. Both start false and are always written, since
        /// neither has a DefaultValue.
        /// </summary>
        private bool _onAddNew;
        [XmlAttribute(AttributeName = "onAddNew")]
        public bool OnAddNew { get => _onAddNew; set { _onAddNew = value; PropertyChange(); } }

        private bool _onUpdate;
        [XmlAttribute(AttributeName = "onUpdate")]
        public bool OnUpdate { get => _onUpdate; set { _onUpdate = value; PropertyChange(); } }

        /// <summary>
        /// IdentifierMethod and DefaultValueMethod are separate elements, and each is written only
        /// when set. Nothing here links them to DynamicIdentifier or IdentifierType.
        /// </summary>
        private MethodCallerAction _identifierMethod;
        [XmlElement(ElementName = "IdentifierMethod")]
        public MethodCallerAction IdentifierMethod { get => _identifierMethod; set => SetValue(ref _identifierMethod, value); }

        /// <summary>
        /// The same basementDomain pair appears on Label and Parameter. Each value is omitted from
        /// the XML while null.
        /// </summary>
        private string _basementDomain;
        [XmlAttribute(AttributeName = "basementDomain")]
        public string BasementDomain { get => _basementDomain; set { _basementDomain = value; PropertyChange(); } }

        private string _basementDomainIdentifier;
        [XmlAttribute(AttributeName = "basementDomainIdentifier")]
        public string BasementDomainIdentifier { get => _basementDomainIdentifier; set { _basementDomainIdentifier = value; PropertyChange(); } }

        private MethodCallerAction _defaultValueMethod;
        [XmlElement(ElementName = "DefaultValueMethod")]
        public MethodCallerAction DefaultValueMethod { get => _defaultValueMethod; set => SetValue(ref _defaultValueMethod, value); }

        /// <summary>
        /// Like the other bools here, an absent attribute reads as false, and a Source made by
        /// FromBaseEntityProperty leaves it false.
        /// </summary>
        private bool _isSignature;
        [XmlAttribute(AttributeName = "isSignature")]
        public bool IsSignature { get => _isSignature; set { _isSignature = value; PropertyChange(); } }
    }
}
