// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "SolutionDirectoryManagement")]
    [XmlType(TypeName = "SolutionSolutionDirectoryManagement")]
    public partial class SolutionDirectoryManagement : BaseEditModel
    {
        private ObservableCollection<SolutionDirectory> _directories;
        [XmlElement(ElementName = "Directory")]
        public ObservableCollection<SolutionDirectory> Directories { get => _directories ??= TrackCollection(new ObservableCollection<SolutionDirectory>()); set => SetObservableCollection(ref _directories, value, ObservableCollectionChanged); }
    }
}
