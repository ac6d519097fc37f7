// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.Authorizations;

namespace Pelvevan.Models.EditModel.Solution
{
    /// <summary>
    /// An OleDB (database) domain of the solution: the connection that business entities, lookups
    /// and the solution's own database reach through their OleDBIdentifier.
    /// </summary>
    [XmlRoot(ElementName = "OleDB")]
    [XmlType(TypeName = "SolutionOleDB")]
    public partial class OleDB : BaseEditModel
    {
        private string _identifier;
        [XmlElement(ElementName = "Identifier")]
        public string Identifier { get => _identifier; set { _identifier = value; PropertyChange(); } }

        private string _connectionString;
        [XmlElement(ElementName = "ConnectionString")]
        public string ConnectionString { get => _connectionString; set { _connectionString = value; PropertyChange(); } }

        private string _type;
        [XmlElement(ElementName = "Type")]
        public string Type { get => _type; set { _type = value; PropertyChange(); } }

        private string _essenceTerritory;
        [XmlElement(ElementName = "EssenceTerritory")]
        public string EssenceTerritory { get => _essenceTerritory; set { _essenceTerritory = value; PropertyChange(); } }

        private bool _registered;
        [XmlElement(ElementName = "Registered")]
        public bool Registered { get => _registered; set { _registered = value; PropertyChange(); } }
    }
}
