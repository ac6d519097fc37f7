// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    /// <summary>
    /// One node of a package's dependency tree: a configuration item and what it needs.
    /// </summary>
    public partial class PelvevanDependencyEditModel : BaseEditModel
    {
        [XmlIgnore]
        public string Name { get; set; }

        [XmlIgnore]
        public string Type { get; set; }

        [XmlIgnore]
        public string Description { get; set; }

        [XmlIgnore]
        public string ModelReferenceId { get; set; }

        [XmlIgnore]
        public bool IsSelected { get; set; }

        [XmlIgnore]
        public bool IsSelectedByParent { get; set; }

        [XmlIgnore]
        public bool IsSelectedSomewhereElse { get; set; }

        [XmlIgnore]
        public bool IsSuggestedForSelection { get; set; }

        [XmlIgnore]
        public bool Indeterminate { get; set; }

        [XmlIgnore]
        public bool LeadingController { get; set; }

        [XmlIgnore]
        public string PreScript { get; set; }

        [XmlIgnore]
        public string PostScript { get; set; }

        [XmlIgnore]
        public List<PelvevanDependencyEditModel> Dependencies { get; set; } = new List<PelvevanDependencyEditModel>();

        [XmlIgnore]
        public List<string> UsedInControllers { get; set; } = new List<string>();

        [XmlIgnore]
        public BaseComponentEditModel Model { get; set; }
    }
}
