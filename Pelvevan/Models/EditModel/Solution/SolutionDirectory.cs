// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    [XmlRoot(ElementName = "Directory")]
    [XmlType(TypeName = "SolutionSolutionDirectory")]
    public partial class SolutionDirectory : BaseComponentEditModel
    {
        private string _directoryName;
        [XmlElement(ElementName = "DirectoryName")]
        public string DirectoryName { get => _directoryName; set { _directoryName = value; PropertyChange(); } }

        private string _path;
        [XmlElement(ElementName = "Path")]
        public string Path { get => _path; set { _path = value; PropertyChange(); } }
    }
}
