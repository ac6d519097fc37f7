// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "OrderBy")]
    public partial class OrderBy : BaseEditModel
    {
        private List<Append> _append = new List<Append>();
        [XmlElement(ElementName = "Append")]
        public List<Append> Append { get => _append; set => SetValue(ref _append, value); }
    }
}
