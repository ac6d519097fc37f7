// Generated shape of an edit model of the solution configuration; behaviour lives in the
// hand-written partial part (<Name>.Behaviour.cs) where the editor calls any.
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.BusinessEnitytList;

namespace Pelvevan.Models.EditModel.PelvevanBusinessEntity
{
    /// <summary>
    /// A list linked into a pelvevan business entity, with the rows it leaves out and its own query.
    /// </summary>
    [XmlRoot(ElementName = "BusinessEntityList")]
    [XmlType(TypeName = "PelvevanBusinessEntityBusinessEntityList")]
    public partial class BusinessEntityList : BaseEditModel
    {
        private string _name;
        [XmlAttribute(AttributeName = "name")]
        public string Name { get => _name; set { _name = value; PropertyChange(); } }

        private string _baseListName;
        [XmlAttribute(AttributeName = "baseListName")]
        public string BaseListName { get => _baseListName; set { _baseListName = value; PropertyChange(); } }

        private ExcludeProperties _excludeProperties;
        [XmlElement(ElementName = "ExcludeProperties")]
        public ExcludeProperties ExcludeProperties { get => _excludeProperties; set => SetValue(ref _excludeProperties, value); }

        private LinkedListDomain _domain;
        [XmlElement(ElementName = "Domain")]
        public LinkedListDomain Domain { get => _domain; set => SetValue(ref _domain, value); }
    }
}
