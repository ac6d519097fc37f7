using Pelvevan.Application;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Blazor.Editor.Services
{
    public interface IDataTypeService
    {
        /// <summary>
        /// Checks a base entity property's data type against its database column. The message
        /// starts with "Invalid" when they do not fit; it is empty when the column is unknown.
        /// </summary>
        string DataTypeValidation(Property property, PelvevanSolution solution);
    }
}
