// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "Domains")]
    [XmlType(TypeName = "SolutionDomains")]
    public partial class Domains : BaseEditModel
    {
        /// <summary>
        /// Setting this assigns the field and then calls PropertyChange() every time, with no
        /// comparison to the old value, so assigning the same value again still signals a change.
        /// When the IsMultiDomain element is absent from the XML, the property keeps the bool
        /// default of false.
        /// </summary>
        private bool _isMultiDomain;
        [XmlElement(ElementName = "IsMultiDomain")]
        public bool IsMultiDomain { get => _isMultiDomain; set { _isMultiDomain = value; PropertyChange(); } }

        /// <summary>
        /// Each section property below is set through SetValue rather than the
        /// assign-then-PropertyChange pattern used for IsMultiDomain. The getter never creates a
        /// section, so a section whose element is missing from the XML stays null, and callers must
        /// check it before reaching its collection. The collection inside each shown section, by
        /// contrast, is created on first read through ??= TrackCollection.
        /// </summary>
        private OleDBDomainsSection _oleDBDomains;
        [XmlElement(ElementName = "OleDBDomains")]
        public OleDBDomainsSection OleDBDomains { get => _oleDBDomains; set => SetValue(ref _oleDBDomains, value); }

        private ODataDomainsSection _oDataDomains;
        [XmlElement(ElementName = "ODataDomains")]
        public ODataDomainsSection ODataDomains { get => _oDataDomains; set => SetValue(ref _oDataDomains, value); }

        private ExactOnlineDomainsSection _exactOnlineDomains;
        [XmlElement(ElementName = "ExactOnlineDomains")]
        public ExactOnlineDomainsSection ExactOnlineDomains { get => _exactOnlineDomains; set => SetValue(ref _exactOnlineDomains, value); }

        private ESEDomainsSection _eSEDomains;
        [XmlElement(ElementName = "ESEDomains")]
        public ESEDomainsSection ESEDomains { get => _eSEDomains; set => SetValue(ref _eSEDomains, value); }

        private EOLRestDomainsSection _eOLRestDomains;
        [XmlElement(ElementName = "EOLRestDomains")]
        public EOLRestDomainsSection EOLRestDomains { get => _eOLRestDomains; set => SetValue(ref _eOLRestDomains, value); }

        private ESCRepositoryDomainsSection _eSCRepositoryDomains;
        [XmlElement(ElementName = "ESCRepositoryDomains")]
        public ESCRepositoryDomainsSection ESCRepositoryDomains { get => _eSCRepositoryDomains; set => SetValue(ref _eSCRepositoryDomains, value); }

        private ESERepositoryDomainsSection _eSERepositoryDomains;
        [XmlElement(ElementName = "ESERepositoryDomains")]
        public ESERepositoryDomainsSection ESERepositoryDomains { get => _eSERepositoryDomains; set => SetValue(ref _eSERepositoryDomains, value); }

        /// <summary>
        /// Unlike the other shown sections, this one holds plain strings rather than edit models,
        /// one per Panoramio element.
        /// </summary>
        private PanoramioDomainsSection _panoramioDomains;
        [XmlElement(ElementName = "PanoramioDomains")]
        public PanoramioDomainsSection PanoramioDomains { get => _panoramioDomains; set => SetValue(ref _panoramioDomains, value); }

        private TwilioDomainsSection _twilioDomains;
        [XmlElement(ElementName = "TwilioDomains")]
        public TwilioDomainsSection TwilioDomains { get => _twilioDomains; set => SetValue(ref _twilioDomains, value); }
    }
}
