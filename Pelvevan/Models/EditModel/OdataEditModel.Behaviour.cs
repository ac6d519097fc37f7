using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel
{
    public partial class OdataEditModel
    {
        /// <summary>Same value as BaseURL (both spellings are used by the editor).</summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public string BaseUrl { get => BaseURL; set => BaseURL = value; }
    }
}
