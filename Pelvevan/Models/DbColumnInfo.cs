using Newtonsoft.Json;

namespace Pelvevan.Models;

/// <summary>A column of a database table, as INFORMATION_SCHEMA.COLUMNS describes it.</summary>
public class DbColumnInfo
{
    public string TABLE_NAME { get; set; }

    public string COLUMN_NAME { get; set; }

    /// <summary>The SQL type name ("nvarchar", "int" ...).</summary>
    public string DATA_TYPE { get; set; }

    public int? CHARACTER_MAXIMUM_LENGTH { get; set; }

    /// <summary>Whether the column is part of the primary key.</summary>
    public bool IsPrimary { get; set; }

    /// <summary>Whether the column is part of the primary key (same as <see cref="IsPrimary"/>).</summary>
    [JsonIgnore]
    public bool IsKey => IsPrimary;

    /// <summary>A column the editor added to the model that does not exist in the table yet.</summary>
    public bool IsNewColumn { get; set; }

    /// <summary>
    /// The platform data type of the column ("string", "int", "float", "datetime", "guid",
    /// "oledbimage" ...); an unknown SQL type gives an empty string.
    /// </summary>
    public string GetPelvevanDataType() => (DATA_TYPE ?? string.Empty).ToLowerInvariant() switch
    {
        "bigint" => "long",
        "int" => "int",
        "smallint" or "tinyint" => "short",
        "bit" => "bool",
        "decimal" or "numeric" or "money" or "smallmoney" or "float" or "real" => "float",
        "date" => "date",
        "datetime" or "datetime2" or "smalldatetime" => "datetime",
        "datetimeoffset" => "datetimeoffset",
        "time" => "time",
        "char" or "nchar" or "varchar" or "nvarchar" or "text" or "ntext" or "xml" => "string",
        "uniqueidentifier" => "guid",
        "binary" or "varbinary" or "image" or "timestamp" => "oledbimage",
        "structured" => "datatable",
        "udt" or "variant" or "sql_variant" => "object",
        _ => string.Empty,
    };
}
