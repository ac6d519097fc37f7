// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.EditModel.CopyAction;

namespace Pelvevan.Models.EditModel.Controller
{
    [XmlRoot(ElementName = "ExtendedMethod")]
    [XmlType(TypeName = "ControllerExtendedMethod")]
    public partial class ExtendedMethod : BaseEditModel
    {
        /// <summary>
        /// Each string setter stores the value as given, with no trimming or empty check, and
        /// raises PropertyChange unconditionally. A null value drops the attribute from the XML.
        /// </summary>
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _uiName;
        [XmlAttribute(AttributeName = "uiName")]
        public string UiName { get => _uiName; set { _uiName = value; PropertyChange(); } }

        private string _icon;
        [XmlAttribute(AttributeName = "icon")]
        public string Icon { get => _icon; set { _icon = value; PropertyChange(); } }

        private string _buttonStyle;
        [XmlAttribute(AttributeName = "buttonStyle")]
        public string ButtonStyle { get => _buttonStyle; set { _buttonStyle = value; PropertyChange(); } }

        /// <summary>
        /// The five bool flags from here on have no DefaultValue, so each is written as true or
        /// false on every save and loads as false when its attribute is missing. The setters do not
        /// check IconFirst and IconOnly against each other or against Icon.
        /// </summary>
        private bool _iconFirst;
        [XmlAttribute(AttributeName = "iconFirst")]
        public bool IconFirst { get => _iconFirst; set { _iconFirst = value; PropertyChange(); } }

        private bool _iconOnly;
        [XmlAttribute(AttributeName = "iconOnly")]
        public bool IconOnly { get => _iconOnly; set { _iconOnly = value; PropertyChange(); } }

        private bool _inline;
        [XmlAttribute(AttributeName = "inline")]
        public bool Inline { get => _inline; set { _inline = value; PropertyChange(); } }

        private bool _batchExecutionAllowed;
        [XmlAttribute(AttributeName = "batchExecutionAllowed")]
        public bool BatchExecutionAllowed { get => _batchExecutionAllowed; set { _batchExecutionAllowed = value; PropertyChange(); } }

        private bool _updatePermissionsRequired;
        [XmlAttribute(AttributeName = "updatePermissionsRequired")]
        public bool UpdatePermissionsRequired { get => _updatePermissionsRequired; set { _updatePermissionsRequired = value; PropertyChange(); } }

        private string _executeConfirmation;
        [XmlAttribute(AttributeName = "executeConfirmation")]
        public string ExecuteConfirmation { get => _executeConfirmation; set { _executeConfirmation = value; PropertyChange(); } }

        /// <summary>
        /// Child objects from here down are replaced through SetValue. This Security is the
        /// Controller type with domain, identifier and method string attributes; its method
        /// attribute is separate from the Method child element below.
        /// </summary>
        private Security _security;
        [XmlElement(ElementName = "Security")]
        public Security Security { get => _security; set => SetValue(ref _security, value); }

        /// <summary>
        /// The property shares its type's name, and its element carries name, type and origin
        /// attributes.
        /// </summary>
        private Method _method;
        [XmlElement(ElementName = "Method")]
        public Method Method { get => _method; set => SetValue(ref _method, value); }

        /// <summary>
        /// SuccessUrl and FailureUrl are two independent NewNavigationUrl instances. Either can be
        /// null, which leaves its element out.
        /// </summary>
        private NewNavigationUrl _successUrl;
        [XmlElement(ElementName = "SuccessUrl")]
        public NewNavigationUrl SuccessUrl { get => _successUrl; set => SetValue(ref _successUrl, value); }

        private NewNavigationUrl _failureUrl;
        [XmlElement(ElementName = "FailureUrl")]
        public NewNavigationUrl FailureUrl { get => _failureUrl; set => SetValue(ref _failureUrl, value); }

        /// <summary>
        /// The Domain element holds optional ESCRepository and ESERepository children. Their
        /// generated classes declare no attributes or children, so the XML records only which of
        /// the two elements is present.
        /// </summary>
        private ExtendedMethodDomain _domain;
        [XmlElement(ElementName = "Domain")]
        public ExtendedMethodDomain Domain { get => _domain; set => SetValue(ref _domain, value); }
    }
}
