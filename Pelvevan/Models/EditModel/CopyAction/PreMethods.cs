// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Navigation;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.EditModel.CopyAction
{
    [XmlRoot(ElementName = "PreMethods")]
    [XmlType(TypeName = "CopyActionPreMethods")]
    public partial class PreMethods : BaseEditModel
    {
        private ObservableCollection<Method> _methods;
        [XmlElement(ElementName = "Method")]
        public ObservableCollection<Method> Methods { get => _methods ??= TrackCollection(new ObservableCollection<Method>()); set => SetObservableCollection(ref _methods, value, ObservableCollectionChanged); }
    }
}
