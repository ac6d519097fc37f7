// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models;

namespace Pelvevan.Models.EditModel
{
    public partial class UserDatabaseConnectionString : BaseEditModel
    {
        private string _text;
        [XmlText]
        public string Text { get => _text; set { _text = value; PropertyChange(); } }
    }
}
