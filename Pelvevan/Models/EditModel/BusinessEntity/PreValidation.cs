// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.Actions;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    [XmlRoot(ElementName = "PreValidation")]
    [XmlType(TypeName = "BusinessEntityPreValidation")]
    public partial class PreValidation : BaseEditModel
    {
        private string _type;
        [XmlAttribute(AttributeName = "type")]
        public string Type { get => _type; set { _type = value; PropertyChange(); } }

        private Validations _validations;
        [XmlElement(ElementName = "Validations")]
        public Validations Validations { get => _validations; set => SetValue(ref _validations, value); }
    }
}
