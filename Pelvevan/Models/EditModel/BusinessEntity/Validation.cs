// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "Validation")]
    [XmlType(TypeName = "BusinessEntityValidation")]
    public partial class Validation : BaseEditModel
    {
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _buttonState;
        [XmlAttribute(AttributeName = "buttonState")]
        public string ButtonState { get => _buttonState; set { _buttonState = value; PropertyChange(); } }

        private string _errorMessage;
        [XmlAttribute(AttributeName = "errorMessage")]
        public string ErrorMessage { get => _errorMessage; set { _errorMessage = value; PropertyChange(); } }

        private Parameters _parameters;
        [XmlElement(ElementName = "Parameters")]
        public Parameters Parameters { get => _parameters; set => SetValue(ref _parameters, value); }
    }
}
