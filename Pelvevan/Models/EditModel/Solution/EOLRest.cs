// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "EOLRest")]
    [XmlType(TypeName = "SolutionEOLRest")]
    public partial class EOLRest : BaseEditModel
    {
        /// <summary>
        /// Every setter in this class stores the value and then calls PropertyChange()
        /// unconditionally, so re-assigning an identical string still reports a change. Elements
        /// missing from the XML leave their property null.
        /// </summary>
        private string _identifier;
        [XmlElement(ElementName = "Identifier")]
        public string Identifier { get => _identifier; set { _identifier = value; PropertyChange(); } }

        private string _baseURL;
        [XmlElement(ElementName = "BaseURL")]
        public string BaseURL { get => _baseURL; set { _baseURL = value; PropertyChange(); } }

        private string _clientID;
        [XmlElement(ElementName = "ClientID")]
        public string ClientID { get => _clientID; set { _clientID = value; PropertyChange(); } }

        private string _clientSecret;
        [XmlElement(ElementName = "ClientSecret")]
        public string ClientSecret { get => _clientSecret; set { _clientSecret = value; PropertyChange(); } }

        private string _division;
        [XmlElement(ElementName = "Division")]
        public string Division { get => _division; set { _division = value; PropertyChange(); } }

        /// <summary>
        /// Registered is a string here, while ESE and OleDB keep theirs as bool, so the XML text is
        /// carried over verbatim and is not parsed. A value such as "yes" loads without error.
        /// </summary>
        private string _registered;
        [XmlElement(ElementName = "Registered")]
        public string Registered { get => _registered; set { _registered = value; PropertyChange(); } }

        /// <summary>
        /// Trace is also kept as raw text and is not converted to a bool or a number.
        /// </summary>
        private string _trace;
        [XmlElement(ElementName = "Trace")]
        public string Trace { get => _trace; set { _trace = value; PropertyChange(); } }
    }
}
