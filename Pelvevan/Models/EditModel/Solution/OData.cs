// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    /// <summary>
    /// An OData domain of the solution: the service address, its metadata path and the
    /// authorization profile used to reach it.
    /// </summary>
    [XmlRoot(ElementName = "OData")]
    [XmlType(TypeName = "SolutionOData")]
    public partial class OData : BaseEditModel
    {
        private string _identifier;
        [XmlElement(ElementName = "Identifier")]
        public string Identifier { get => _identifier; set { _identifier = value; PropertyChange(); } }

        private string _baseURL;
        [XmlElement(ElementName = "BaseURL")]
        public string BaseURL { get => _baseURL; set { _baseURL = value; PropertyChange(); } }

        private string _meta;
        [XmlElement(ElementName = "Meta")]
        public string Meta { get => _meta; set { _meta = value; PropertyChange(); } }

        private string _authorizationProfileId;
        [XmlElement(ElementName = "AuthorizationProfileId")]
        public string AuthorizationProfileId { get => _authorizationProfileId; set { _authorizationProfileId = value; PropertyChange(); } }
    }
}
