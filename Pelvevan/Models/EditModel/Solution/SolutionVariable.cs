// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "Variable")]
    [XmlType(TypeName = "SolutionSolutionVariable")]
    public partial class SolutionVariable : BaseComponentEditModel
    {
        private string _name;
        [XmlElement(ElementName = "Name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _value;
        [XmlElement(ElementName = "Value")]
        public string Value { get => _value; set { _value = value; PropertyChange(); } }
    }
}
