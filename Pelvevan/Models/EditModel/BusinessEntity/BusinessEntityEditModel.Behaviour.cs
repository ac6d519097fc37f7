using System.Xml.Serialization;

namespace Pelvevan.Models.EditModel.BusinessEntity
{
    public partial class BusinessEntityEditModel
    {
        /// <summary>
        /// The base entity models this business entity is built on (the editor fills it when it
        /// loads the solution). Not part of the XML and left out of the configuration search.
        /// </summary>
        [XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        [IgnoreSearch]
        public List<BaseEntityEditModel> BaseEntities { get; set; } = new List<BaseEntityEditModel>();

        /// <summary>
        /// The base entity property behind one of this entity's properties, found by its
        /// BaseEntityPropertyName. The base entities are searched in the order of BaseEntity with
        /// the main one first; null when the name is empty or no base entity has it.
        /// </summary>
        public Pelvevan.Models.EditModel.Property GetBaseProperty(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || BaseEntities == null) return null;

            var ordered = new List<BaseEntityEditModel>();
            if (BaseEntity != null)
            {
                foreach (var reference in BaseEntity.OrderBy(x => x.Behaviour == "Main" ? 0 : 1))
                {
                    var model = BaseEntities.FirstOrDefault(x => x != null && x.Name == reference.Name);
                    if (model != null && !ordered.Contains(model)) ordered.Add(model);
                }
            }
            ordered.AddRange(BaseEntities.Where(x => x != null && !ordered.Contains(x)));

            foreach (var model in ordered)
            {
                var property = model.Properties?.Property?.FirstOrDefault(x => x.BaseEntityPropertyName == propertyName);
                if (property != null) return property;
            }
            return null;
        }
    }
}
