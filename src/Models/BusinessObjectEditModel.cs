/*
 * XML shape of a BusinessObject element: name, version and domain attributes, plus a Domain child
 * holding OleDB and OData text elements.
 */
using System.Xml.Serialization;

namespace Pelvevan.Blazor.Editor.Models
{
    [XmlRoot(ElementName = "Domain")]
    public class Domain
    {

        [XmlElement(ElementName = "OleDB")]
        public string OleDB { get; set; }

        [XmlElement(ElementName = "OData")]
        public string OData { get; set; }
    }

    [XmlRoot(ElementName = "BusinessObject")]
    public class BusinessObjectEditModel
    {
        [XmlElement(ElementName = "Domain")]
        public Domain Domain { get; set; }

        /// <summary>
        /// Maps the domain attribute, which is separate from the Domain child element above; both
        /// can appear on one element and are read independently.
        /// </summary>
        [XmlAttribute(AttributeName = "domain")]
        public string _Domain { get; set; }

        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "version")]
        public string Version { get; set; }
    }
}
