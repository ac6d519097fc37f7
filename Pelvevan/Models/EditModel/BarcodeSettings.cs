// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "BarcodeSettings")]
    public partial class BarcodeSettings : BaseEditModel
    {
        private Pelvevan.Models.Template.Sizing _witdh;
        [XmlElement(ElementName = "Witdh")]
        public Pelvevan.Models.Template.Sizing Witdh { get => _witdh; set => SetValue(ref _witdh, value); }

        private Pelvevan.Models.Template.Sizing _height;
        [XmlElement(ElementName = "Height")]
        public Pelvevan.Models.Template.Sizing Height { get => _height; set => SetValue(ref _height, value); }
    }
}
