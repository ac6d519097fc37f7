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
    [XmlRoot(ElementName = "SubController")]
    [XmlType(TypeName = "ControllerSubController")]
    public partial class SubController : BaseEditModel
    {
        private string _id;
        [XmlAttribute(AttributeName = "id")]
        public string Id { get => _id; set { _id = value; PropertyChange(); } }

        private string _businessController;
        [XmlAttribute(AttributeName = "businessController")]
        public string BusinessController { get => _businessController; set { _businessController = value; PropertyChange(); } }

        private ConstraintsEditModel _whereConstraints;
        [XmlElement(ElementName = "WhereConstraints")]
        public ConstraintsEditModel WhereConstraints { get => _whereConstraints; set => SetValue(ref _whereConstraints, value); }

        private string _uiName;
        [XmlAttribute(AttributeName = "uiName")]
        public string UiName { get => _uiName; set { _uiName = value; PropertyChange(); } }

        private string _visibility = "true";
        /// <summary>"true", "false" or decided by <see cref="VisibilityMethodAction"/> (tri-state).</summary>
        [XmlAttribute(AttributeName = "visibility")]
        [System.ComponentModel.DefaultValue("true")]
        public string Visibility { get => _visibility; set { _visibility = value; PropertyChange(); } }

        private MethodCallerAction _visibilityMethodAction;
        [XmlElement(ElementName = "VisibilityMethodAction")]
        public MethodCallerAction VisibilityMethodAction { get => _visibilityMethodAction; set => SetValue(ref _visibilityMethodAction, value); }

        /// <summary>The pelvevan business entity of the sub controller, resolved by the editor.</summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public PelvevanBusinessEntityEditModel PelvevanBusinessEntity { get; set; }
    }
}
