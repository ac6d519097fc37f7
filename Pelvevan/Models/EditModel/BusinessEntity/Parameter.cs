// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "Parameter")]
    [XmlType(TypeName = "BusinessEntityParameter")]
    public partial class Parameter : BaseEditModel
    {
        /// <summary>
        /// One entry of Parameters.Parameter. Each setter stores the value and then calls
        /// PropertyChange without comparing it to the old one.
        /// </summary>
        private string _propertyName;
        [XmlAttribute(AttributeName = "propertyName")]
        public string PropertyName { get => _propertyName; set { _propertyName = value; PropertyChange(); } }

        /// <summary>
        /// Held as text; nothing in this class parses it or checks it against PropertyName.
        /// </summary>
        private string _value;
        [XmlAttribute(AttributeName = "value")]
        public string Value { get => _value; set { _value = value; PropertyChange(); } }

        /// <summary>
        /// Mirrors the basementDomain pair on Label and Source. Null values are left out of the
        /// written XML.
        /// </summary>
        private string _basementDomain;
        [XmlAttribute(AttributeName = "basementDomain")]
        public string BasementDomain { get => _basementDomain; set { _basementDomain = value; PropertyChange(); } }

        /// <summary>
        /// The identifier is stored on its own and is not checked against the domain.
        /// </summary>
        private string _basementDomainIdentifier;
        [XmlAttribute(AttributeName = "basementDomainIdentifier")]
        public string BasementDomainIdentifier { get => _basementDomainIdentifier; set { _basementDomainIdentifier = value; PropertyChange(); } }
    }
}
