using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using Microsoft.Data.SqlClient;
using Pelvevan.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.ViewModels;

namespace Pelvevan
{
    /// <summary>
    /// Runs SQL against a solution's SQL Server database and builds the DDL for its tables. A
    /// connection string with an OLE DB Provider is run through System.Data.OleDb on Windows;
    /// elsewhere (and without a Provider) it is normalized and run through Microsoft.Data.SqlClient.
    /// Failures are written to the console and reported by the return value.
    /// </summary>
    public static class SqlBuilder
    {
        private static readonly string[] OleDbOnlyKeys =
        {
            "Provider", "Auto Translate", "Use Procedure for Prepare", "Use Encryption for Data",
            "Tag with column collation when possible", "OLE DB Services", "Extended Properties",
        };

        /// <summary>Runs the SQL as given (no parameters). Returns false when it failed.</summary>
        public static bool RunSql(string query, string connectionString)
            => RunSql(null, query, connectionString);

        /// <summary>
        /// Runs the SQL with positional parameters: each "?" marker (outside quoted text) takes
        /// the next value of <paramref name="parameters"/> in insertion order. Returns false when
        /// it failed.
        /// </summary>
        public static bool RunSql(Dictionary<string, object> parameters, string query, string connectionString)
        {
            try
            {
                if (UsesOleDb(connectionString))
                {
                    using var connection = new OleDbConnection(connectionString);
                    using var command = new OleDbCommand(query, connection);
                    foreach (var parameter in parameters ?? new Dictionary<string, object>())
                    {
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
                    }
                    connection.Open();
                    command.ExecuteNonQuery();
                }
                else
                {
                    using var connection = new SqlConnection(NormalizeConnectionString(connectionString));
                    using var command = new SqlCommand(NamePositionalMarkers(query, parameters?.Count ?? 0), connection);
                    var index = 0;
                    foreach (var parameter in parameters ?? new Dictionary<string, object>())
                    {
                        command.Parameters.AddWithValue("@p" + index++, parameter.Value ?? DBNull.Value);
                    }
                    connection.Open();
                    command.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("SqlBuilder.RunSql: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Turns an OLE DB connection string into one Microsoft.Data.SqlClient accepts: the OLE DB
        /// only keys (Provider ...) are dropped and a key given twice keeps its last value.
        /// </summary>
        public static string NormalizeConnectionString(string connectionString)
        {
            if (string.IsNullOrWhiteSpace(connectionString)) return connectionString;
            var source = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var target = new SqlConnectionStringBuilder();
            foreach (string key in source.Keys)
            {
                if (OleDbOnlyKeys.Any(x => string.Equals(x, key, StringComparison.OrdinalIgnoreCase))) continue;
                var value = source[key];
                if (string.Equals(key, "Integrated Security", StringComparison.OrdinalIgnoreCase)
                    && string.Equals(Convert.ToString(value), "SSPI", StringComparison.OrdinalIgnoreCase))
                {
                    value = true;
                }
                target[key] = value;
            }
            return target.ConnectionString;
        }

        /// <summary>
        /// Reads the server, database and sign-in of a connection string. Returns null when the
        /// string cannot be parsed.
        /// </summary>
        public static ConnectionStringBuilderModel TryParsConnectionString(string connectionString)
        {
            try
            {
                var builder = new SqlConnectionStringBuilder(NormalizeConnectionString(connectionString));
                return new ConnectionStringBuilderModel
                {
                    Server = builder.DataSource,
                    DatabaseName = builder.InitialCatalog,
                    UserName = builder.UserID,
                    Password = builder.Password,
                    IsWindowsAuthenticated = builder.IntegratedSecurity,
                };
            }
            catch (Exception ex)
            {
                Console.WriteLine("SqlBuilder.TryParsConnectionString: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The columns of a table ("table" or "schema.table", brackets allowed) from
        /// INFORMATION_SCHEMA, with the primary key columns marked. Returns an empty list when there is
        /// no table name or the database cannot be read.
        /// </summary>
        public static List<DbColumnInfo> GetOledbDatabaseTableColumns(string tableName, string connectionString)
        {
            if (string.IsNullOrWhiteSpace(tableName)) return new List<DbColumnInfo>();
            var (schema, table) = SplitTableName(tableName);
            const string query = @"SELECT c.TABLE_NAME, c.COLUMN_NAME, c.DATA_TYPE, c.CHARACTER_MAXIMUM_LENGTH,
       CASE WHEN EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc
                         JOIN INFORMATION_SCHEMA.KEY_COLUMN_USAGE k
                           ON k.CONSTRAINT_NAME = tc.CONSTRAINT_NAME AND k.TABLE_SCHEMA = tc.TABLE_SCHEMA
                         WHERE tc.CONSTRAINT_TYPE = 'PRIMARY KEY' AND k.TABLE_SCHEMA = c.TABLE_SCHEMA
                           AND k.TABLE_NAME = c.TABLE_NAME AND k.COLUMN_NAME = c.COLUMN_NAME)
            THEN 1 ELSE 0 END AS IS_PRIMARY
FROM INFORMATION_SCHEMA.COLUMNS c
WHERE c.TABLE_NAME = @table AND (@schema IS NULL OR c.TABLE_SCHEMA = @schema)
ORDER BY c.ORDINAL_POSITION";
            try
            {
                using var connection = new SqlConnection(NormalizeConnectionString(connectionString));
                using var command = new SqlCommand(query, connection);
                command.Parameters.AddWithValue("@table", table);
                command.Parameters.AddWithValue("@schema", (object)schema ?? DBNull.Value);
                connection.Open();
                using var reader = command.ExecuteReader();
                var columns = new List<DbColumnInfo>();
                while (reader.Read())
                {
                    columns.Add(new DbColumnInfo
                    {
                        TABLE_NAME = reader.GetString(0),
                        COLUMN_NAME = reader.GetString(1),
                        DATA_TYPE = reader.GetString(2),
                        CHARACTER_MAXIMUM_LENGTH = reader.IsDBNull(3) ? null : reader.GetInt32(3),
                        IsPrimary = reader.GetInt32(4) == 1,
                    });
                }
                return columns;
            }
            catch (Exception ex)
            {
                Console.WriteLine("SqlBuilder.GetOledbDatabaseTableColumns: " + ex.Message);
                return new List<DbColumnInfo>();
            }
        }

        /// <summary>
        /// The CREATE TABLE statement for a base entity: its table (BusinessObjectName) in the
        /// given database, one column per property, the primary key over the key properties.
        /// </summary>
        public static string CreateTableQuery(BaseEntityEditModel baseEntity, string databaseName)
        {
            var (schema, table) = SplitTableName(baseEntity.BusinessObjectName);
            var columns = new List<string>();
            var keys = new List<string>();
            foreach (var property in baseEntity.Properties?.Property ?? Enumerable.Empty<Property>())
            {
                var required = property.PrimaryKey == true || property.Required == true;
                columns.Add(Quote(property.BaseEntityPropertyName) + " " + ColumnType(property) + (required ? " NOT NULL" : " NULL"));
                if (property.PrimaryKey == true) keys.Add(Quote(property.BaseEntityPropertyName));
            }
            var sql = new StringBuilder();
            sql.Append("CREATE TABLE ").Append(QualifiedName(databaseName, schema, table)).Append(" (\n    ");
            sql.Append(string.Join(",\n    ", columns));
            if (keys.Count > 0)
            {
                sql.Append(",\n    CONSTRAINT ").Append(Quote("PK_" + table)).Append(" PRIMARY KEY (").Append(string.Join(", ", keys)).Append(')');
            }
            sql.Append("\n)");
            return sql.ToString();
        }

        /// <summary>The ALTER TABLE statement that adds the property's column to the table.</summary>
        public static string CreateNewColumnQuery(Property property, string tableName, string databaseName)
        {
            var (schema, table) = SplitTableName(tableName);
            var required = property.PrimaryKey == true || property.Required == true;
            return "ALTER TABLE " + QualifiedName(databaseName, schema, table) + " ADD "
                + Quote(property.BaseEntityPropertyName) + " " + ColumnType(property) + (required ? " NOT NULL" : " NULL");
        }

        /// <summary>
        /// The SQL type of a property's column: the database type it carries (DbColumnInfo), or
        /// else the one its data type maps to.
        /// </summary>
        private static string ColumnType(Property property)
        {
            var info = property.DbColumnInfo;
            var sqlType = info?.DATA_TYPE?.ToString();
            int? length = info?.CHARACTER_MAXIMUM_LENGTH;
            if (string.IsNullOrWhiteSpace(sqlType))
            {
                switch (property.DataType?.ToLowerInvariant())
                {
                    case "int": return "int";
                    case "long": return "bigint";
                    case "short": return "smallint";
                    case "bool": return "bit";
                    case "date": return "date";
                    case "datetime": return "datetime";
                    case "datetimeoffset": return "datetimeoffset";
                    case "time": return "time";
                    case "float": return "float";
                    case "double": return "float";
                    case "decimal": return "decimal(18, 2)";
                    case "guid": return "uniqueidentifier";
                    case "oledbimage": return "varbinary(max)";
                    default:
                        sqlType = "nvarchar";
                        length ??= property.Input?.MaxLength > 0 ? property.Input.MaxLength : null;
                        break;
                }
            }
            sqlType = sqlType.Trim().ToLowerInvariant();
            if (!sqlType.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
            {
                throw new ArgumentException("Unknown column type " + sqlType + ".");
            }
            switch (sqlType)
            {
                case "char":
                case "nchar":
                case "varchar":
                case "nvarchar":
                case "binary":
                case "varbinary":
                    return sqlType + "(" + (length == null || length <= 0 || length == -1 ? "max" : length.Value.ToString()) + ")";
                case "decimal":
                case "numeric":
                    return sqlType + "(18, 2)";
                default:
                    return sqlType;
            }
        }

        private static bool UsesOleDb(string connectionString)
        {
            if (!OperatingSystem.IsWindows() || string.IsNullOrWhiteSpace(connectionString)) return false;
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            return builder.ContainsKey("Provider");
        }

        /// <summary>Replaces the "?" markers outside quoted text with @p0, @p1 ...</summary>
        private static string NamePositionalMarkers(string query, int count)
        {
            if (count == 0 || query == null) return query;
            var result = new StringBuilder(query.Length + count * 3);
            var index = 0;
            var inString = false;
            var inIdentifier = false;
            foreach (var ch in query)
            {
                if (ch == '\'' && !inIdentifier) inString = !inString;
                else if (ch == '[' && !inString) inIdentifier = true;
                else if (ch == ']' && !inString) inIdentifier = false;
                if (ch == '?' && !inString && !inIdentifier && index < count)
                {
                    result.Append("@p").Append(index++);
                    continue;
                }
                result.Append(ch);
            }
            return result.ToString();
        }

        private static (string schema, string table) SplitTableName(string tableName)
        {
            var parts = (tableName ?? string.Empty).Split('.').Select(x => x.Trim().TrimStart('[').TrimEnd(']')).ToArray();
            return parts.Length >= 2 ? (parts[^2], parts[^1]) : (null, parts[0]);
        }

        private static string QualifiedName(string databaseName, string schema, string table)
            => (string.IsNullOrWhiteSpace(databaseName) ? string.Empty : Quote(databaseName) + ".")
               + Quote(string.IsNullOrWhiteSpace(schema) ? "dbo" : schema) + "." + Quote(table);

        /// <summary>A bracketed SQL Server identifier; a closing bracket inside is doubled.</summary>
        private static string Quote(string identifier) => "[" + (identifier ?? string.Empty).Replace("]", "]]") + "]";
    }
}
