// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "SolutionVariables")]
    [XmlType(TypeName = "SolutionSolutionVariables")]
    public partial class SolutionVariables : BaseEditModel
    {
        private ObservableCollection<SolutionVariable> _variables;
        [XmlElement(ElementName = "Variable")]
        public ObservableCollection<SolutionVariable> Variables { get => _variables ??= TrackCollection(new ObservableCollection<SolutionVariable>()); set => SetObservableCollection(ref _variables, value, ObservableCollectionChanged); }
    }
}
