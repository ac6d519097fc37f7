// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.BasementCalls
{
    /// <summary>
    /// A basement call: a named server function that constraints, labels and methods refer to as "BasementCall:{Name}".
    /// </summary>
    [XmlRoot(ElementName = "BasementCall")]
    [XmlType(TypeName = "BasementCallsBasementCallEditModel")]
    public partial class BasementCallEditModel : BaseComponentEditModel
    {
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _function;
        [XmlAttribute(AttributeName = "function")]
        public string Function { get => _function; set { _function = value; PropertyChange(); } }

        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public string BasementCallValue { get; set; }
    }
}
