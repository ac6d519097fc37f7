// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "OData")]
    public partial class OData : BaseEditModel
    {
        private string _identifier;
        [XmlAttribute(AttributeName = "identifier")]
        public string Identifier { get => _identifier; set { _identifier = value; PropertyChange(); } }

        private string _serviceName;
        [XmlAttribute(AttributeName = "serviceName")]
        public string ServiceName { get => _serviceName; set { _serviceName = value; PropertyChange(); } }

        private string _resourceName;
        [XmlAttribute(AttributeName = "resourceName")]
        public string ResourceName { get => _resourceName; set { _resourceName = value; PropertyChange(); } }

        private string _property;
        [XmlAttribute(AttributeName = "property")]
        public string Property { get => _property; set { _property = value; PropertyChange(); } }
    }
}
