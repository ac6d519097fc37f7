// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "Method")]
    [XmlType(TypeName = "BusinessEntityMethod")]
    public partial class Method : BaseEditModel
    {
        /// <summary>
        /// Name and UiName are independent strings; setting one never fills the other.
        /// </summary>
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _uiName;
        [XmlAttribute(AttributeName = "uiName")]
        public string UiName { get => _uiName; set { _uiName = value; PropertyChange(); } }

        /// <summary>
        /// Both flags start false and are always written, since they are bools without
        /// DefaultValue.
        /// </summary>
        private bool _allowFromEditor;
        [XmlAttribute(AttributeName = "allowFromEditor")]
        public bool AllowFromEditor { get => _allowFromEditor; set { _allowFromEditor = value; PropertyChange(); } }

        private bool _allowFromLinkedList;
        [XmlAttribute(AttributeName = "allowFromLinkedList")]
        public bool AllowFromLinkedList { get => _allowFromLinkedList; set { _allowFromLinkedList = value; PropertyChange(); } }

        /// <summary>
        /// Stays null on a Method read without a Parameters element. A present but empty element
        /// gives a wrapper whose Parameter getter creates an empty collection on first read.
        /// </summary>
        private Parameters _parameters;
        [XmlElement(ElementName = "Parameters")]
        public Parameters Parameters { get => _parameters; set => SetValue(ref _parameters, value); }

        /// <summary>
        /// Like Parameters, this stays null when the element is absent.
        /// </summary>
        private PreValidation _preValidation;
        [XmlElement(ElementName = "PreValidation")]
        public PreValidation PreValidation { get => _preValidation; set => SetValue(ref _preValidation, value); }
    }
}
