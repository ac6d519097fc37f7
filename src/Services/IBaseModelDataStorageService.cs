/*
 * Declares three overloads asking whether a property counts as data storage: by property or by
 * name for a base entity, or within a solution for a business entity.
 */
using Pelvevan.Application;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Property = Pelvevan.Models.EditModel.Property;

namespace Pelvevan.Blazor.Editor.Services
{
    public interface IBaseModelDataStorageService
    {

        bool IsDataStorage(BaseEntityEditModel be, Property property);
        bool IsDataStorage(BaseEntityEditModel be, string propertyName);
        bool IsDataStorage(PelvevanSolution solution, BusinessEntityEditModel bse, Property property);
    }
}
