// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.Buildings
{
    [XmlRoot(ElementName = "Reception")]
    [XmlType(TypeName = "BuildingsReception")]
    public partial class Reception : BaseEditModel
    {
        /// <summary>
        /// OmniBox is null when the Reception element has no OmniBox child. Once an OmniBox exists,
        /// its Search list starts empty rather than null.
        /// </summary>
        private OmniBox _omniBox;
        [XmlElement(ElementName = "OmniBox")]
        public OmniBox OmniBox { get => _omniBox; set => SetValue(ref _omniBox, value); }

        /// <summary>
        /// Every string attribute here is kept exactly as read or set, with no check of URL, e-mail
        /// or phone form. A null value is left out of the XML.
        /// </summary>
        private string _displayValue;
        [XmlAttribute(AttributeName = "displayValue")]
        public string DisplayValue { get => _displayValue; set { _displayValue = value; PropertyChange(); } }

        private string _exitURL;
        [XmlAttribute(AttributeName = "exitURL")]
        public string ExitURL { get => _exitURL; set { _exitURL = value; PropertyChange(); } }

        /// <summary>
        /// Url, ExitURL and SynergyBaseURL are independent strings, and nothing here derives one
        /// from another or joins them.
        /// </summary>
        private string _url;
        [XmlAttribute(AttributeName = "url")]
        public string Url { get => _url; set { _url = value; PropertyChange(); } }

        private string _supportEmail;
        [XmlAttribute(AttributeName = "supportEmail")]
        public string SupportEmail { get => _supportEmail; set { _supportEmail = value; PropertyChange(); } }

        private string _supportPhone;
        [XmlAttribute(AttributeName = "supportPhone")]
        public string SupportPhone { get => _supportPhone; set { _supportPhone = value; PropertyChange(); } }

        private string _supportWebsite;
        [XmlAttribute(AttributeName = "supportWebsite")]
        public string SupportWebsite { get => _supportWebsite; set { _supportWebsite = value; PropertyChange(); } }

        private string _synergyBaseURL;
        [XmlAttribute(AttributeName = "synergyBaseURL")]
        public string SynergyBaseURL { get => _synergyBaseURL; set { _synergyBaseURL = value; PropertyChange(); } }

        private string _tawkToID;
        [XmlAttribute(AttributeName = "tawkToID")]
        public string TawkToID { get => _tawkToID; set { _tawkToID = value; PropertyChange(); } }

        /// <summary>
        /// UseClock is a bool attribute. It is always written, and it is false when a loaded
        /// element omits it.
        /// </summary>
        private bool _useClock;
        [XmlAttribute(AttributeName = "useClock")]
        public bool UseClock { get => _useClock; set { _useClock = value; PropertyChange(); } }

        /// <summary>
        /// The four page strings are kept separately for each side (internal, external) and for
        /// each device. Nothing here falls back from a mobile page to a start page when one of them
        /// is null.
        /// </summary>
        private string _internalStartpage;
        [XmlAttribute(AttributeName = "internalStartpage")]
        public string InternalStartpage { get => _internalStartpage; set { _internalStartpage = value; PropertyChange(); } }

        private string _externalStartpage;
        [XmlAttribute(AttributeName = "externalStartpage")]
        public string ExternalStartpage { get => _externalStartpage; set { _externalStartpage = value; PropertyChange(); } }

        private string _internalMobilePage;
        [XmlAttribute(AttributeName = "internalMobilePage")]
        public string InternalMobilePage { get => _internalMobilePage; set { _internalMobilePage = value; PropertyChange(); } }

        private string _externalMobilePage;
        [XmlAttribute(AttributeName = "externalMobilePage")]
        public string ExternalMobilePage { get => _externalMobilePage; set { _externalMobilePage = value; PropertyChange(); } }

        /// <summary>
        /// From here on the flags come in internal/external pairs. Each side of a pair has its own
        /// attribute and setter, so setting one side never changes the other.
        /// </summary>
        private bool _replaceInternalPortal;
        [XmlAttribute(AttributeName = "replaceInternalPortal")]
        public bool ReplaceInternalPortal { get => _replaceInternalPortal; set { _replaceInternalPortal = value; PropertyChange(); } }

        private bool _replaceExternalPortal;
        [XmlAttribute(AttributeName = "replaceExternalPortal")]
        public bool ReplaceExternalPortal { get => _replaceExternalPortal; set { _replaceExternalPortal = value; PropertyChange(); } }

        /// <summary>
        /// Like every bool in this class, these are false when the attribute is missing on load, so
        /// XML without them reads as all off.
        /// </summary>
        private bool _internalPortalHasUserSettings;
        [XmlAttribute(AttributeName = "internalPortalHasUserSettings")]
        public bool InternalPortalHasUserSettings { get => _internalPortalHasUserSettings; set { _internalPortalHasUserSettings = value; PropertyChange(); } }

        private bool _externalPortalHasUserSettings;
        [XmlAttribute(AttributeName = "externalPortalHasUserSettings")]
        public bool ExternalPortalHasUserSettings { get => _externalPortalHasUserSettings; set { _externalPortalHasUserSettings = value; PropertyChange(); } }

        /// <summary>
        /// The panel-menu flags sit beside the HideMenuBar and HideTopBar flags with no rule
        /// linking them. A panel menu and a hidden menu bar can both be true at once.
        /// </summary>
        private bool _panelMenuInternal;
        [XmlAttribute(AttributeName = "panelMenuInternal")]
        public bool PanelMenuInternal { get => _panelMenuInternal; set { _panelMenuInternal = value; PropertyChange(); } }

        private bool _panelMenuExternal;
        [XmlAttribute(AttributeName = "panelMenuExternal")]
        public bool PanelMenuExternal { get => _panelMenuExternal; set { _panelMenuExternal = value; PropertyChange(); } }

        private bool _hideMenuBarInternal;
        [XmlAttribute(AttributeName = "hideMenuBarInternal")]
        public bool HideMenuBarInternal { get => _hideMenuBarInternal; set { _hideMenuBarInternal = value; PropertyChange(); } }

        private bool _hideMenuBarExternal;
        [XmlAttribute(AttributeName = "hideMenuBarExternal")]
        public bool HideMenuBarExternal { get => _hideMenuBarExternal; set { _hideMenuBarExternal = value; PropertyChange(); } }

        private bool _hideTopBarInternal;
        [XmlAttribute(AttributeName = "hideTopBarInternal")]
        public bool HideTopBarInternal { get => _hideTopBarInternal; set { _hideTopBarInternal = value; PropertyChange(); } }

        /// <summary>
        /// This setter, like every attribute setter in the class, calls PropertyChange after each
        /// assignment and does not first compare against the old value.
        /// </summary>
        private bool _hideTopBarExternal;
        [XmlAttribute(AttributeName = "hideTopBarExternal")]
        public bool HideTopBarExternal { get => _hideTopBarExternal; set { _hideTopBarExternal = value; PropertyChange(); } }
    }
}
