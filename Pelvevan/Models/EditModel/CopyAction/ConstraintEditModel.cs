// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.EditModel.CopyAction
{
    [XmlRoot(ElementName = "Constraint")]
    [XmlType(TypeName = "CopyActionConstraintEditModel")]
    public partial class ConstraintEditModel : BaseEditModel
    {
        /// <summary>
        /// Each instance is one row of a ConstraintsEditModel list, the type used for a copy
        /// action's VisibleConstraints and EnableConstraints and for a sub controller's
        /// WhereConstraints. Operator and DataType are free strings that the setters do not check
        /// against any list.
        /// </summary>
        private string _propertyName;
        [XmlAttribute(AttributeName = "propertyName")]
        public string PropertyName { get => _propertyName; set { _propertyName = value; PropertyChange(); } }

        private string _operator;
        [XmlAttribute(AttributeName = "operator")]
        public string Operator { get => _operator; set { _operator = value; PropertyChange(); } }

        private string _dataType;
        [XmlAttribute(AttributeName = "dataType")]
        public string DataType { get => _dataType; set { _dataType = value; PropertyChange(); } }

        /// <summary>
        /// The compared property can come as the PropertyName attribute or as this
        /// PelvevanParameter element, and the value likewise as PropertyValue or
        /// PropertyValueParameter. The setters accept any mix, and null elements or strings are
        /// left out of the XML.
        /// </summary>
        private PelvevanParameter _propertyParameter;
        [XmlElement(ElementName = "PropertyParameter")]
        public PelvevanParameter PropertyParameter { get => _propertyParameter; set => SetValue(ref _propertyParameter, value); }

        private PelvevanParameter _propertyValueParameter;
        [XmlElement(ElementName = "PropertyValueParameter")]
        public PelvevanParameter PropertyValueParameter { get => _propertyValueParameter; set => SetValue(ref _propertyValueParameter, value); }

        private string _propertyValue;
        [XmlAttribute(AttributeName = "propertyValue")]
        public string PropertyValue { get => _propertyValue; set { _propertyValue = value; PropertyChange(); } }
    }
}
