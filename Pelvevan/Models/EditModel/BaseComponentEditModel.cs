// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    /// <summary>
    /// A configuration component that belongs to a level ("System" items are shipped with the platform and cannot be deleted).
    /// </summary>
    public partial class BaseComponentEditModel : BaseEditModel
    {
        private string _level;
        [XmlAttribute(AttributeName = "level")]
        public string Level { get => _level; set { _level = value; PropertyChange(); } }
    }
}
