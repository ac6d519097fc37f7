// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    /// <summary>
    /// An OleDB domain of a solution as the editor lists it (built from the loaded configuration).
    /// </summary>
    [XmlRoot(ElementName = "OleDB")]
    public partial class OleDBEditModel : BaseEditModel
    {
        private string _identifier;
        [XmlAttribute(AttributeName = "identifier")]
        public string Identifier { get => _identifier; set { _identifier = value; PropertyChange(); } }

        private string _connectionString;
        [XmlAttribute(AttributeName = "connectionString")]
        public string ConnectionString { get => _connectionString; set { _connectionString = value; PropertyChange(); } }

        private string _connectionStringEncrypted;
        [XmlAttribute(AttributeName = "connectionStringEncrypted")]
        public string ConnectionStringEncrypted { get => _connectionStringEncrypted; set { _connectionStringEncrypted = value; PropertyChange(); } }

        private string _mSSQLSERVER;
        [XmlAttribute(AttributeName = "mssqlServer")]
        public string MSSQLSERVER { get => _mSSQLSERVER; set { _mSSQLSERVER = value; PropertyChange(); } }

        private bool _registered;
        [XmlAttribute(AttributeName = "registered")]
        public bool Registered { get => _registered; set { _registered = value; PropertyChange(); } }

        private string _type;
        [XmlAttribute(AttributeName = "type")]
        public string Type { get => _type; set { _type = value; PropertyChange(); } }
    }
}
