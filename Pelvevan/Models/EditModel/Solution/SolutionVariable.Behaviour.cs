using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.Solution
{
    public partial class SolutionVariable
    {
        /// <summary>A variable is identified by its name.</summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public string Id => Name;
    }

    public partial class SolutionDirectory
    {
        /// <summary>A directory is identified by its name.</summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public string Id => DirectoryName;
    }
}
