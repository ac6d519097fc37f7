using Pelvevan.Application;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Property = Pelvevan.Models.EditModel.Property;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Services
{
    /// <summary>
    /// Tells whether a base entity property is the data storage of another property: a file
    /// uploader or image property names, in its DataStorage, the property that holds its contents.
    /// Such a property is edited through its owner, so the editor hides its own input settings.
    /// </summary>
    public class BaseModelDataStorageService : IBaseModelDataStorageService
    {
        private readonly IBaseEntityEditService baseEntityEditService;

        public BaseModelDataStorageService(IBaseEntityEditService baseEntityEditService)
        {
            this.baseEntityEditService = baseEntityEditService;
        }

        public bool IsDataStorage(BaseEntityEditModel be, Property property)
        {
            if (be is null || property is null) return false;
            return be.Properties?.Property?.Any(p => !ReferenceEquals(p, property)
                && !string.IsNullOrEmpty(p.DataStorage)
                && p.DataStorage == property.BaseEntityPropertyName) == true;
        }

        public bool IsDataStorage(BaseEntityEditModel be, string propertyName)
        {
            if (be is null || string.IsNullOrEmpty(propertyName)) return false;
            return be.Properties?.Property?.Any(p => p.BaseEntityPropertyName != propertyName
                && p.DataStorage == propertyName) == true;
        }

        /// <summary>
        /// The property is one of the business entity's base entity properties; the base entity it
        /// belongs to is the one that lists it by name (the main base entity when none does).
        /// </summary>
        public bool IsDataStorage(PelvevanSolution solution, BusinessEntityEditModel bse, Property property)
        {
            if (solution is null || bse?.BaseEntity is null || property is null) return false;
            var owner = bse.BaseEntity.FirstOrDefault(x => x.Property != null && x.Property.Any(p => p.BaseEntityPropertyName == property.BaseEntityPropertyName))
                        ?? bse.BaseEntity.FirstOrDefault(x => x.Behaviour == "Main");
            if (owner is null) return false;
            var baseEntity = baseEntityEditService.GetBaseEntityList(solution)?.FirstOrDefault(x => x.Name == owner.Name);
            return IsDataStorage(baseEntity, property.BaseEntityPropertyName);
        }
    }
}
