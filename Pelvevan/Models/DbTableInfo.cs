namespace Pelvevan.Models;

/// <summary>A table of a database, as INFORMATION_SCHEMA.TABLES describes it.</summary>
public class DbTableInfo
{
    public string Table_CATALOG { get; set; }

    public string TABLE_SCHEMA { get; set; }

    public string TABLE_NAME { get; set; }

    public string TABLE_TYPE { get; set; }

    /// <summary>"schema.table", the name shown in the table pickers.</summary>
    public string FullTableName => string.IsNullOrEmpty(TABLE_SCHEMA) ? TABLE_NAME : $"{TABLE_SCHEMA}.{TABLE_NAME}";
}
