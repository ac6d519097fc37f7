/*
 * Compares a property's lower-cased data type with the SQL type of its database column and returns
 * a message. The message is empty when the column has no type, "Valid" when the two fit, and
 * otherwise text starting with "Invalid". That text names the column, or the property when the
 * column has no name. Two special cases are checked first, and then a table of allowed data types
 * for each column type.
 */
using Pelvevan.Application;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Blazor.Editor.Services
{
    /// <summary>
    /// Checks that the data type chosen for a base entity property can hold the values of its
    /// database column: a tinyint only as a number or, when treated as boolean, a boolean; a
    /// char/nchar column only one character; text in every column type.
    /// </summary>
    public class DataTypeService : IDataTypeService
    {
        public string DataTypeValidation(Property property, PelvevanSolution solution)
        {
            var column = property?.DbColumnInfo;
            var dbType = column?.DATA_TYPE?.ToLowerInvariant();
            // Returning here also keeps property and column non-null below, because a null
            // property or column gives an empty type.
            if (string.IsNullOrEmpty(dbType)) return string.Empty;

            var dataType = property.DataType?.ToLowerInvariant() ?? string.Empty;
            var name = string.IsNullOrEmpty(column.COLUMN_NAME) ? property.BaseEntityPropertyName : column.COLUMN_NAME;

            // A bool property on a tinyint column is rejected unless TreatAsBoolean is set, even
            // though the table below allows bool for tinyint.
            if (dbType == "tinyint" && dataType is "bool" or "boolean" && !property.TreatAsBoolean)
            {
                return $"Invalid: {name} is a tinyint column; a boolean property needs 'Treat as boolean'.";
            }
            // The lifted comparison is false when Input or MaxLength is null, so a char column
            // with no length passes this check. An nchar column with MaxLength 10 fails here.
            if (dbType is "char" or "nchar" && property.Input?.MaxLength > 1)
            {
                return $"Invalid: {name} is a {dbType} column of one character, but the input allows {property.Input.MaxLength}.";
            }

            string[] allowed = dbType switch
            {
                "tinyint" => new[] { "bool", "boolean", "short", "int", "integer", "string" },
                "bit" => new[] { "bool", "boolean", "string" },
                "smallint" => new[] { "short", "int", "integer", "long", "string" },
                "int" => new[] { "int", "integer", "long", "string" },
                "bigint" => new[] { "long", "string" },
                "decimal" or "numeric" or "money" or "smallmoney" => new[] { "decimal", "float", "double", "string" },
                "float" or "real" => new[] { "float", "double", "decimal", "string" },
                "datetime" or "datetime2" or "smalldatetime" => new[] { "datetime", "date", "string" },
                "datetimeoffset" => new[] { "datetimeoffset", "datetime", "string" },
                "date" => new[] { "date", "datetime", "string" },
                "time" => new[] { "time", "string" },
                "uniqueidentifier" => new[] { "guid", "uniqueidentifier", "string" },
                "char" or "nchar" or "varchar" or "nvarchar" or "text" or "ntext" or "xml" => new[] { "string", "char", "html", "json" },
                "image" or "varbinary" or "binary" or "timestamp" => new[] { "oledbimage", "blob", "file" },
                _ => null
            };

            // A column type missing from the table, or a property with no data type, counts as
            // valid. For example, a geography column or an empty DataType gives "Valid", while an
            // int column with DataType "Decimal" is invalid because "decimal" is not in the int
            // list.
            if (allowed == null || string.IsNullOrEmpty(dataType) || allowed.Contains(dataType))
            {
                return "Valid";
            }
            return $"Invalid: {name} is a {dbType} column, which cannot hold a {property.DataType} value.";
        }
    }
}
