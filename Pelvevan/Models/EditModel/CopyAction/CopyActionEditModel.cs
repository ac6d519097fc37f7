// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.EditModel.CopyAction
{
    /// <summary>
    /// A copy action: creates records in a target entity from a source entity (or list), with constraints, methods, transformations and a navigation afterwards.
    /// </summary>
    [XmlRoot(ElementName = "CopyAction")]
    [XmlType(TypeName = "CopyActionCopyActionEditModel")]
    public partial class CopyActionEditModel : BaseComponentEditModel
    {
        /// <summary>
        /// The parameterless constructor, which both the XmlSerializer and the JSON clone use,
        /// leaves Id null, so no id attribute is written. The tracker constructor sets Id to the
        /// empty Guid's string form, so a new action carries that value instead of null.
        /// </summary>
        private string _id;
        [XmlAttribute(AttributeName = "id")]
        public string Id { get => _id; set { _id = value; PropertyChange(); } }

        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _uiName;
        [XmlAttribute(AttributeName = "uiName")]
        public string UiName { get => _uiName; set { _uiName = value; PropertyChange(); } }

        /// <summary>
        /// SourceType, Source, Target and TargetController are plain strings. The setters neither
        /// resolve them to entities or controllers nor check them against one another.
        /// </summary>
        private string _sourceType;
        [XmlAttribute(AttributeName = "sourceType")]
        public string SourceType { get => _sourceType; set { _sourceType = value; PropertyChange(); } }

        private string _source;
        [XmlAttribute(AttributeName = "source")]
        public string Source { get => _source; set { _source = value; PropertyChange(); } }

        private string _target;
        [XmlAttribute(AttributeName = "target")]
        public string Target { get => _target; set { _target = value; PropertyChange(); } }

        private string _targetController;
        [XmlAttribute(AttributeName = "targetController")]
        public string TargetController { get => _targetController; set { _targetController = value; PropertyChange(); } }

        private string _icon;
        [XmlAttribute(AttributeName = "icon")]
        public string Icon { get => _icon; set { _icon = value; PropertyChange(); } }

        /// <summary>
        /// These bools, like Inline, ShowSaveAndNew and ShowSaveAndCopy below, have no
        /// DefaultValue. Each attribute is written on every save, and a missing one loads as false.
        /// </summary>
        private bool _iconFirst;
        [XmlAttribute(AttributeName = "iconFirst")]
        public bool IconFirst { get => _iconFirst; set { _iconFirst = value; PropertyChange(); } }

        private bool _iconOnly;
        [XmlAttribute(AttributeName = "iconOnly")]
        public bool IconOnly { get => _iconOnly; set { _iconOnly = value; PropertyChange(); } }

        /// <summary>
        /// ButtonClass is stored as given, and the setter raises PropertyChange even when the text
        /// is unchanged.
        /// </summary>
        private string _buttonClass;
        [XmlAttribute(AttributeName = "buttonClass")]
        public string ButtonClass { get => _buttonClass; set { _buttonClass = value; PropertyChange(); } }

        /// <summary>
        /// Security is null after the parameterless constructor, so it stays null and absent from
        /// the XML when a loaded file lacks it. The tracker constructor gives a new action an empty
        /// Controller.Security instead.
        /// </summary>
        private Pelvevan.Models.EditModel.Controller.Security _security;
        [XmlElement(ElementName = "Security")]
        public Pelvevan.Models.EditModel.Controller.Security Security { get => _security; set => SetValue(ref _security, value); }

        /// <summary>
        /// Both constructors create the two constraint lists and the PreMethods, Transformations
        /// and PostMethods holders. The XmlSerializer calls a setter only for elements it finds, so
        /// after loading, a holder missing from the file is still a non-null empty object rather
        /// than null, and the next save writes it back as an empty element.
        /// </summary>
        private ConstraintsEditModel _visibleConstraints;
        [XmlElement(ElementName = "VisibleConstraints")]
        public ConstraintsEditModel VisibleConstraints { get => _visibleConstraints; set => SetValue(ref _visibleConstraints, value); }

        private ConstraintsEditModel _enableConstraints;
        [XmlElement(ElementName = "EnableConstraints")]
        public ConstraintsEditModel EnableConstraints { get => _enableConstraints; set => SetValue(ref _enableConstraints, value); }

        private PreMethods _preMethods;
        [XmlElement(ElementName = "PreMethods")]
        public PreMethods PreMethods { get => _preMethods; set => SetValue(ref _preMethods, value); }

        private Transformations _transformations;
        [XmlElement(ElementName = "Transformations")]
        public Transformations Transformations { get => _transformations; set => SetValue(ref _transformations, value); }

        private PostMethods _postMethods;
        [XmlElement(ElementName = "PostMethods")]
        public PostMethods PostMethods { get => _postMethods; set => SetValue(ref _postMethods, value); }

        /// <summary>
        /// No constructor creates NavigateUrl, so it stays null, and out of the XML, until
        /// something assigns it.
        /// </summary>
        private NewNavigationUrl _navigateUrl;
        [XmlElement(ElementName = "NavigateUrl")]
        public NewNavigationUrl NavigateUrl { get => _navigateUrl; set => SetValue(ref _navigateUrl, value); }

        private bool _inline;
        [XmlAttribute(AttributeName = "inline")]
        public bool Inline { get => _inline; set { _inline = value; PropertyChange(); } }

        private bool _showSaveAndNew;
        [XmlAttribute(AttributeName = "showSaveAndNew")]
        public bool ShowSaveAndNew { get => _showSaveAndNew; set { _showSaveAndNew = value; PropertyChange(); } }

        private bool _showSaveAndCopy;
        [XmlAttribute(AttributeName = "showSaveAndCopy")]
        public bool ShowSaveAndCopy { get => _showSaveAndCopy; set { _showSaveAndCopy = value; PropertyChange(); } }
    }
}
