// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "Label")]
    public partial class Label : BaseEditModel
    {
        private string _labelText;
        [XmlAttribute(AttributeName = "labelText")]
        public string LabelText { get => _labelText; set { _labelText = value; PropertyChange(); } }

        private string _lookupName;
        [XmlAttribute(AttributeName = "lookupName")]
        public string LookupName { get => _lookupName; set { _lookupName = value; PropertyChange(); } }

        private string _controlType;
        [XmlAttribute(AttributeName = "controlType")]
        public string ControlType { get => _controlType; set { _controlType = value; PropertyChange(); } }

        private string _controlStyleAttribute;
        [XmlAttribute(AttributeName = "controlStyleAttribute")]
        public string ControlStyleAttribute { get => _controlStyleAttribute; set { _controlStyleAttribute = value; PropertyChange(); } }
    }
}
