// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "Twilio")]
    [XmlType(TypeName = "SolutionTwilio")]
    public partial class Twilio : BaseEditModel
    {
        /// <summary>
        /// A TwilioDomainsSection holds many of these as repeated Twilio elements. Nothing in
        /// either class keeps Identifier unique across entries, so code looking one up by it must
        /// decide how to handle two that match.
        /// </summary>
        private string _identifier;
        [XmlElement(ElementName = "Identifier")]
        public string Identifier { get => _identifier; set { _identifier = value; PropertyChange(); } }

        /// <summary>
        /// A missing element leaves these strings null; an empty element gives an empty string.
        /// </summary>
        private string _accountSid;
        [XmlElement(ElementName = "AccountSid")]
        public string AccountSid { get => _accountSid; set { _accountSid = value; PropertyChange(); } }

        private string _authToken;
        [XmlElement(ElementName = "AuthToken")]
        public string AuthToken { get => _authToken; set { _authToken = value; PropertyChange(); } }

        private string _main;
        [XmlElement(ElementName = "Main")]
        public string Main { get => _main; set { _main = value; PropertyChange(); } }

        private string _phoneNumber;
        [XmlElement(ElementName = "PhoneNumber")]
        public string PhoneNumber { get => _phoneNumber; set { _phoneNumber = value; PropertyChange(); } }

        /// <summary>
        /// A missing Registered element reads as false. Like the strings, setting it calls
        /// PropertyChange even when the value is unchanged.
        /// </summary>
        private bool _registered;
        [XmlElement(ElementName = "Registered")]
        public bool Registered { get => _registered; set { _registered = value; PropertyChange(); } }
    }
}
