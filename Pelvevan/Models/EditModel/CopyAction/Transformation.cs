// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.EditModel.CopyAction
{
    [XmlRoot(ElementName = "Transformation")]
    [XmlType(TypeName = "CopyActionTransformation")]
    public partial class Transformation : BaseEditModel
    {
        /// <summary>
        /// Every setter here stores the new value and then calls PropertyChange without comparing
        /// it with the old one, so assigning an equal value still calls it.
        /// </summary>
        private string _propertyName;
        [XmlAttribute(AttributeName = "propertyName")]
        public string PropertyName { get => _propertyName; set { _propertyName = value; PropertyChange(); } }

        private string _targetProperty;
        [XmlAttribute(AttributeName = "targetProperty")]
        public string TargetProperty { get => _targetProperty; set { _targetProperty = value; PropertyChange(); } }

        /// <summary>
        /// XmlSerializer leaves these string attributes out while they are null and reads them back
        /// as null when absent, so an empty string and a missing value stay distinct.
        /// </summary>
        private string _propertyValue;
        [XmlAttribute(AttributeName = "propertyValue")]
        public string PropertyValue { get => _propertyValue; set { _propertyValue = value; PropertyChange(); } }

        /// <summary>
        /// XmlSerializer writes this bool attribute on every save as "true" or "false"; a document
        /// without it reads back as false.
        /// </summary>
        private bool _checkValue;
        [XmlAttribute(AttributeName = "checkValue")]
        public bool CheckValue { get => _checkValue; set { _checkValue = value; PropertyChange(); } }

        private string _userInput;
        [XmlAttribute(AttributeName = "userInput")]
        public string UserInput { get => _userInput; set { _userInput = value; PropertyChange(); } }

        private string _returnProperty;
        [XmlAttribute(AttributeName = "returnProperty")]
        public string ReturnProperty { get => _returnProperty; set { _returnProperty = value; PropertyChange(); } }
    }
}
