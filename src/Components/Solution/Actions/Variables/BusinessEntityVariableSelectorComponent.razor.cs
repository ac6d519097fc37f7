/*
 * Lists the property paths of a business entity's base entities, plus a whole-entity entry, and
 * reports a pick to the parent. OnParametersSet flattens the properties once per parameter change,
 * and Paths filters them by IncomingVariablePath on every read. SelectPath maps the picked path
 * back to a property and raises ValueChanged, TypeChanged and, for file data,
 * FileExtensionChanged, in that order.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.Variables
{
    /// <summary>
    /// Chooses what a business entity variable hands on: the whole entity, or one of its
    /// properties (by base entity property name). Choosing a property reports the variable type
    /// that fits its data type (TypeChanged), and for file properties the file kind
    /// (FileExtensionChanged). With IncomingVariablePath, the choice is limited to that path and
    /// what lies below it.
    /// </summary>
    public partial class BusinessEntityVariableSelectorComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// This entry matches no property in SelectPath unless a property has this exact name.
        /// Choosing it therefore stores an empty Value and reports the BusinessEntity type.
        /// </summary>
        private const string WholeEntity = "(whole entity)";

        [Parameter] public BusinessEntityEditModel BusinessEntity { get; set; }

        [Parameter] public string IncomingVariablePath { get; set; }

        [Parameter] public string Value { get; set; }

        [Parameter] public EventCallback<string> ValueChanged { get; set; }

        [Parameter] public EventCallback<ActionVariableTypes?> TypeChanged { get; set; }

        [Parameter] public EventCallback<string> FileExtensionChanged { get; set; }

        private List<Property> properties = new();

        /// <summary>
        /// Example: with IncomingVariablePath "Address", "Address.City" and "address" stay because
        /// the prefix test ignores case, while "Name" drops out. The whole-entity entry always
        /// stays, and Distinct removes a name shared by two base entities.
        /// </summary>
        private List<string> Paths => new[] { WholeEntity }
            .Concat(properties.Select(x => x.BaseEntityPropertyName))
            .Where(x => string.IsNullOrEmpty(IncomingVariablePath) || x == WholeEntity || x.StartsWith(IncomingVariablePath, StringComparison.OrdinalIgnoreCase))
            .Distinct()
            .ToList();

        protected override void OnParametersSet()
        {
            properties = BusinessEntity?.BaseEntity?.Where(x => x?.Property != null).SelectMany(x => x.Property)
                .Where(x => !string.IsNullOrEmpty(x.BaseEntityPropertyName)).ToList() ?? new();
        }

        private async Task SelectPath(string path)
        {
            var property = properties.FirstOrDefault(x => x.BaseEntityPropertyName == path);
            Value = property == null ? string.Empty : path;
            await ValueChanged.InvokeAsync(Value);
            await TypeChanged.InvokeAsync(property == null ? ActionVariableTypes.BusinessEntity : TypeOf(property.DataType));
            if (property != null && IsFile(property.DataType))
            {
                await FileExtensionChanged.InvokeAsync(property.DataType);
            }
        }

        private static bool IsFile(string dataType) =>
            string.Equals(dataType, "oledbimage", StringComparison.OrdinalIgnoreCase) || string.Equals(dataType, "file", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Data type names are compared in lower case, so "Bit" gives Boolean and "float" gives
        /// Double. A null or unknown name falls back to String.
        /// </summary>
        private static ActionVariableTypes TypeOf(string dataType) => dataType?.ToLowerInvariant() switch
        {
            "int" or "short" => ActionVariableTypes.Integer,
            "long" => ActionVariableTypes.Long,
            "decimal" => ActionVariableTypes.Decimal,
            "double" or "float" => ActionVariableTypes.Double,
            "bool" or "boolean" or "bit" => ActionVariableTypes.Boolean,
            "datetime" or "date" or "datetimeoffset" or "time" => ActionVariableTypes.DateTime,
            "guid" => ActionVariableTypes.Guid,
            "oledbimage" or "file" => ActionVariableTypes.File,
            _ => ActionVariableTypes.String
        };
    }
}
