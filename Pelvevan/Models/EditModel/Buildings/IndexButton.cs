// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.Buildings
{
    [XmlRoot(ElementName = "IndexButton")]
    [XmlType(TypeName = "BuildingsIndexButton")]
    public partial class IndexButton : BaseEditModel
    {
        /// <summary>
        /// The string attributes below are stored exactly as given, with no trimming or checks.
        /// XmlSerializer leaves a null string out of the written element.
        /// </summary>
        private string _uiName;
        [XmlAttribute(AttributeName = "uiName")]
        public string UiName { get => _uiName; set { _uiName = value; PropertyChange(); } }

        private string _icon;
        [XmlAttribute(AttributeName = "icon")]
        public string Icon { get => _icon; set { _icon = value; PropertyChange(); } }

        private string _cssClass;
        [XmlAttribute(AttributeName = "cssClass")]
        public string CssClass { get => _cssClass; set { _cssClass = value; PropertyChange(); } }

        private string _controllerName;
        [XmlAttribute(AttributeName = "controllerName")]
        public string ControllerName { get => _controllerName; set { _controllerName = value; PropertyChange(); } }

        private string _alternateURL;
        [XmlAttribute(AttributeName = "alternateURL")]
        public string AlternateURL { get => _alternateURL; set { _alternateURL = value; PropertyChange(); } }

        /// <summary>
        /// Bool attributes are always written as true or false. An element loaded without one
        /// leaves it false, so a button read without active has Active false.
        /// </summary>
        private bool _newWindow;
        [XmlAttribute(AttributeName = "newWindow")]
        public bool NewWindow { get => _newWindow; set { _newWindow = value; PropertyChange(); } }

        private bool _active;
        [XmlAttribute(AttributeName = "active")]
        public bool Active { get => _active; set { _active = value; PropertyChange(); } }

        /// <summary>
        /// Security is null when the IndexButton has no Security element. It is set through
        /// SetValue, not the assign-then-PropertyChange pattern the attributes use.
        /// </summary>
        private BSecurity _security;
        [XmlElement(ElementName = "Security")]
        public BSecurity Security { get => _security; set => SetValue(ref _security, value); }
    }
}
