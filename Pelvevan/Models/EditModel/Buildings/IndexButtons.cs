// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.Buildings
{
    [XmlRoot(ElementName = "IndexButtons")]
    [XmlType(TypeName = "BuildingsIndexButtons")]
    public partial class IndexButtons : BaseEditModel
    {
        private string _position;
        [XmlAttribute(AttributeName = "position")]
        public string Position { get => _position; set { _position = value; PropertyChange(); } }

        private string _type;
        [XmlAttribute(AttributeName = "type")]
        public string Type { get => _type; set { _type = value; PropertyChange(); } }

        private bool _iconOnly;
        [XmlAttribute(AttributeName = "iconOnly")]
        public bool IconOnly { get => _iconOnly; set { _iconOnly = value; PropertyChange(); } }

        private string _defaultCssClasses;
        [XmlAttribute(AttributeName = "defaultCssClasses")]
        public string DefaultCssClasses { get => _defaultCssClasses; set { _defaultCssClasses = value; PropertyChange(); } }

        private ObservableCollection<IndexButton> _buttons;
        [XmlElement(ElementName = "IndexButton")]
        public IndexButtonList Buttons { get => (IndexButtonList)(_buttons ??= TrackCollection(new IndexButtonList())); set => SetObservableCollection(ref _buttons, value, ObservableCollectionChanged); }
    }

    /// <summary>The index buttons as a tracked collection; the editor also sets it from a plain list, which is copied in.</summary>
    public class IndexButtonList : ObservableCollection<IndexButton>
    {
        public IndexButtonList() { }
        public IndexButtonList(IEnumerable<IndexButton> buttons) : base(buttons) { }
        public static implicit operator IndexButtonList(List<IndexButton> buttons) => new(buttons);
    }
}
