// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "OAuth2Authentication")]
    [XmlType(TypeName = "SolutionOAuth2Authentication")]
    public partial class OAuth2Authentication : BaseEditModel
    {
        /// <summary>
        /// Provider is free text. GetProvidersInfo offers Google, Microsoft, Facebook, GitHub,
        /// LinkedIn and Custom, but this setter accepts any string, so a value outside that list
        /// loads and saves without error. Like every setter here, it calls PropertyChange()
        /// unconditionally.
        /// </summary>
        private string _provider;
        [XmlElement(ElementName = "Provider")]
        public string Provider { get => _provider; set { _provider = value; PropertyChange(); } }

        private string _identifier;
        [XmlElement(ElementName = "Identifier")]
        public string Identifier { get => _identifier; set { _identifier = value; PropertyChange(); } }

        private string _clientId;
        [XmlElement(ElementName = "ClientId")]
        public string ClientId { get => _clientId; set { _clientId = value; PropertyChange(); } }

        private string _clientSecret;
        [XmlElement(ElementName = "ClientSecret")]
        public string ClientSecret { get => _clientSecret; set { _clientSecret = value; PropertyChange(); } }

        /// <summary>
        /// The GetProvidersInfo summary describes BaseUrl and ReturnUrl as inputs for the "Custom"
        /// provider, yet both are ordinary properties stored for any Provider value. Nothing here
        /// clears them when Provider changes.
        /// </summary>
        private string _baseUrl;
        [XmlElement(ElementName = "BaseUrl")]
        public string BaseUrl { get => _baseUrl; set { _baseUrl = value; PropertyChange(); } }

        private string _returnUrl;
        [XmlElement(ElementName = "ReturnUrl")]
        public string ReturnUrl { get => _returnUrl; set { _returnUrl = value; PropertyChange(); } }

        /// <summary>
        /// ButtonStyle is stored as raw text, with no check against a list of styles.
        /// </summary>
        private string _buttonStyle;
        [XmlElement(ElementName = "ButtonStyle")]
        public string ButtonStyle { get => _buttonStyle; set { _buttonStyle = value; PropertyChange(); } }
    }
}
