// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "ExactOnline")]
    [XmlType(TypeName = "SolutionExactOnline")]
    public partial class ExactOnline : BaseEditModel
    {
        private string _identifier;
        [XmlElement(ElementName = "Identifier")]
        public string Identifier { get => _identifier; set { _identifier = value; PropertyChange(); } }

        private string _division;
        [XmlElement(ElementName = "Division")]
        public string Division { get => _division; set { _division = value; PropertyChange(); } }

        private string _authorizationProfileId;
        [XmlElement(ElementName = "AuthorizationProfileId")]
        public string AuthorizationProfileId { get => _authorizationProfileId; set { _authorizationProfileId = value; PropertyChange(); } }
    }
}
