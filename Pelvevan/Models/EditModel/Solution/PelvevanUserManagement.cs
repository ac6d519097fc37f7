// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "PelvevanUserManagement")]
    [XmlType(TypeName = "SolutionPelvevanUserManagement")]
    public partial class PelvevanUserManagement : BaseEditModel
    {
        /// <summary>
        /// Each scalar setter assigns the field and calls PropertyChange() even when the value has
        /// not changed. String elements missing from the XML stay null.
        /// </summary>
        private string _mailFromAddress;
        [XmlElement(ElementName = "MailFromAddress")]
        public string MailFromAddress { get => _mailFromAddress; set { _mailFromAddress = value; PropertyChange(); } }

        /// <summary>
        /// The template values are plain strings; nothing here checks their content.
        /// </summary>
        private string _confirmationEmailTemplate;
        [XmlElement(ElementName = "ConfirmationEmailTemplate")]
        public string ConfirmationEmailTemplate { get => _confirmationEmailTemplate; set { _confirmationEmailTemplate = value; PropertyChange(); } }

        private string _lostPasswordEmailTemplate;
        [XmlElement(ElementName = "LostPasswordEmailTemplate")]
        public string LostPasswordEmailTemplate { get => _lostPasswordEmailTemplate; set { _lostPasswordEmailTemplate = value; PropertyChange(); } }

        /// <summary>
        /// Although the name suggests a count of days, this is a string. The XML text is kept
        /// verbatim, with no parsing and no range check, so "30" and "thirty" both load.
        /// </summary>
        private string _externalUsersDefaultAccountDurationDays;
        [XmlElement(ElementName = "ExternalUsersDefaultAccountDurationDays")]
        public string ExternalUsersDefaultAccountDurationDays { get => _externalUsersDefaultAccountDurationDays; set { _externalUsersDefaultAccountDurationDays = value; PropertyChange(); } }

        /// <summary>
        /// As a bool, a missing SMTPEnableSSL element yields false. Text other than true, false, 1
        /// or 0 makes XmlSerializer throw while loading.
        /// </summary>
        private bool _sMTPEnableSSL;
        [XmlElement(ElementName = "SMTPEnableSSL")]
        public bool SMTPEnableSSL { get => _sMTPEnableSSL; set { _sMTPEnableSSL = value; PropertyChange(); } }

        private string _sMTPServerAddress;
        [XmlElement(ElementName = "SMTPServerAddress")]
        public string SMTPServerAddress { get => _sMTPServerAddress; set { _sMTPServerAddress = value; PropertyChange(); } }

        private string _sMTPServerLogin;
        [XmlElement(ElementName = "SMTPServerLogin")]
        public string SMTPServerLogin { get => _sMTPServerLogin; set { _sMTPServerLogin = value; PropertyChange(); } }

        /// <summary>
        /// SMTPServerPort is an int, so a missing element leaves 0 and non-numeric text makes
        /// deserialization fail. No check here limits it to the port range of 1 to 65535.
        /// </summary>
        private int _sMTPServerPort;
        [XmlElement(ElementName = "SMTPServerPort")]
        public int SMTPServerPort { get => _sMTPServerPort; set { _sMTPServerPort = value; PropertyChange(); } }

        /// <summary>
        /// This flag is stored apart from the login, user name and domain fields. Nothing here
        /// clears or requires those fields when the flag is true or false.
        /// </summary>
        private bool _sMTPServerRequiresAuthentication;
        [XmlElement(ElementName = "SMTPServerRequiresAuthentication")]
        public bool SMTPServerRequiresAuthentication { get => _sMTPServerRequiresAuthentication; set { _sMTPServerRequiresAuthentication = value; PropertyChange(); } }

        private string _sMTPServerUserDomain;
        [XmlElement(ElementName = "SMTPServerUserDomain")]
        public string SMTPServerUserDomain { get => _sMTPServerUserDomain; set { _sMTPServerUserDomain = value; PropertyChange(); } }

        private string _sMTPServerUserName;
        [XmlElement(ElementName = "SMTPServerUserName")]
        public string SMTPServerUserName { get => _sMTPServerUserName; set { _sMTPServerUserName = value; PropertyChange(); } }

        /// <summary>
        /// Unlike the scalar properties, this nested object is set through SetValue and is not
        /// created on read, so it is null when the ExternalAuthentication element is absent. Once
        /// the object exists, its OAuth2Authentication list is created on first read.
        /// </summary>
        private ExternalAuthentication _externalAuthentication;
        [XmlElement(ElementName = "ExternalAuthentication")]
        public ExternalAuthentication ExternalAuthentication { get => _externalAuthentication; set => SetValue(ref _externalAuthentication, value); }
    }
}
