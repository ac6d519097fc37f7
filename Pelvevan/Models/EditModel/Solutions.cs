// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    [XmlRoot(ElementName = "Solutions")]
    public partial class Solutions : BaseEditModel
    {
        private ObservableCollection<Pelvevan.Models.EditModel.Solution.SASolutionEditModel> _solution;
        [XmlElement(ElementName = "Solution")]
        public ObservableCollection<Pelvevan.Models.EditModel.Solution.SASolutionEditModel> Solution { get => _solution ??= TrackCollection(new ObservableCollection<Pelvevan.Models.EditModel.Solution.SASolutionEditModel>()); set => SetObservableCollection(ref _solution, value, ObservableCollectionChanged); }
    }
}
