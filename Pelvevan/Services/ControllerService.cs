/*
 * Runs a named lookup's query against its OLE DB domain and returns the rows as a DataTable.
 * GetLookup finds the lookup and its domain, builds a SELECT from the configured columns, WHERE
 * conditions and ORDER BY, with bracket-quoted names and "?" placeholders filled by Condition, and
 * Read runs it through OleDb or SqlClient, chosen by the connection string.
 */
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Microsoft.Data.SqlClient;
using Pelvevan.Application;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Services;

public class ControllerService : IControllerService
{
    public async Task<DataTable> GetLookup(PelvevanSolution solution, string lookupName, PelvevanLookUpFilters filters)
    {
        ArgumentNullException.ThrowIfNull(solution);
        // Lookups match by exact, case-sensitive name.
        var lookup = SolutionEntityStore.For(solution).Get<LookUpEditModel>().FirstOrDefault(x => x.Name == lookupName)
                     ?? throw new InvalidOperationException($"Lookup {lookupName} is not found.");
        var oleDb = lookup.Domain?.OleDB ?? throw new InvalidOperationException($"Lookup {lookupName} has no OLE DB domain.");
        var domain = solution.Configuration.Domains?.OleDB?.FirstOrDefault(x => x.Identifier == oleDb.Identifier)
                     ?? throw new InvalidOperationException($"Domain {oleDb.Identifier} of lookup {lookupName} is not found.");
        if (string.IsNullOrWhiteSpace(oleDb.DataSourceName)) throw new InvalidOperationException($"Lookup {lookupName} has no data source.");

        var columns = new List<string>();
        // Skips blanks and case-insensitive duplicates. Column order is key, display, code, then
        // the extra select fields; with none at all the query selects "*".
        void AddColumn(string column)
        {
            if (!string.IsNullOrWhiteSpace(column) && !columns.Contains(column, StringComparer.OrdinalIgnoreCase)) columns.Add(column);
        }
        AddColumn(oleDb.DataKeyColumnName);
        AddColumn(oleDb.DisplayDataColumnName);
        AddColumn(oleDb.DisplayCodeColumnName);
        foreach (var item in oleDb.QueryExtensions?.Select?.Append ?? new())
        {
            AddColumn(item.FieldName);
        }

        var values = new List<object>();
        var conditions = new List<string>();
        foreach (var item in oleDb.QueryExtensions?.Where?.Append ?? new())
        {
            if (string.IsNullOrWhiteSpace(item.FieldName)) continue;
            // A filter belongs to a condition when its FieldValue equals the condition's
            // FieldValue.
            var filter = filters?.FirstOrDefault(f => f.FieldValue == item.FieldValue);
            var fromEntity = item.FieldValue != null && item.FieldValue.StartsWith("BusinessEntityProperty");
            // An entity-property condition applies only when a value was sent for it; a fixed
            // condition carries its own value.
            if (fromEntity && filter == null) continue;
            var value = fromEntity ? filter.Value : item.FieldValue;
            // An operator sent with the filter overrides the one configured on the condition.
            var condition = Condition(Quote(item.FieldName), filter?.Operator ?? item.Operator, value, values);
            if (condition != null) conditions.Add(condition);
        }

        // Example: columns Id and Name, source "dbo.Items", one condition on Status gives "SELECT
        // [Id], [Name] FROM [dbo].[Items] WHERE [Status] = ?".
        var sql = "SELECT " + (columns.Count == 0 ? "*" : string.Join(", ", columns.Select(Quote)))
                  + " FROM " + Quote(oleDb.DataSourceName)
                  + (conditions.Count > 0 ? " WHERE " + string.Join(" AND ", conditions) : string.Empty);
        // A FieldValue of "DESC", in any case, sorts descending; any other value sorts ascending.
        var order = (oleDb.QueryExtensions?.OrderBy?.Append ?? new())
            .Where(o => !string.IsNullOrWhiteSpace(o.FieldName))
            .Select(o => Quote(o.FieldName) + (string.Equals(o.FieldValue, "DESC", StringComparison.OrdinalIgnoreCase) ? " DESC" : ""))
            .ToList();
        if (order.Count > 0) sql += " ORDER BY " + string.Join(", ", order);

        // Read uses blocking ADO.NET calls, so it runs on the thread pool.
        return await Task.Run(() => Read(domain.ConnectionString, sql, values));
    }

    /// <summary>"[name]" (a dotted name part by part), with "]" doubled.</summary>
    private static string Quote(string name)
        => string.Join(".", name.Split('.').Select(part => "[" + part.Trim().Trim('[', ']').Replace("]", "]]") + "]"));

    /// <summary>The SQL of one condition; its value goes in as a "?" parameter.</summary>
    private static string Condition(string column, string @operator, string value, List<object> values)
    {
        // A null operator means "=". Matching ignores case and surrounding spaces.
        var op = (@operator ?? "=").Trim().ToLowerInvariant();
        switch (op)
        {
            case "is null":
                return column + " IS NULL";
            case "is not null":
                return column + " IS NOT NULL";
            case "like":
                // "like" matches anywhere; startswith and endswith put "%" on one side only.
                values.Add("%" + value + "%");
                return column + " LIKE ?";
            case "startswith":
                values.Add(value + "%");
                return column + " LIKE ?";
            case "endswith":
                values.Add("%" + value);
                return column + " LIKE ?";
            case "in":
            case "not in":
                // Example: "a, b,,c" gives three parameters and "[X] IN (?, ?, ?)".
                var items = (value ?? string.Empty).Split(',').Select(v => v.Trim()).Where(v => v.Length > 0).ToList();
                // An empty "in" list matches no rows. An empty "not in" adds no condition, since
                // GetLookup drops a null.
                if (items.Count == 0) return op == "in" ? "1 = 0" : null;
                values.AddRange(items);
                return column + (op == "in" ? " IN (" : " NOT IN (") + string.Join(", ", items.Select(_ => "?")) + ")";
            case "=":
            case "<>":
            case ">":
            case ">=":
            case "<":
            case "<=":
                // A null value is passed as DBNull by Read.
                values.Add(value);
                return column + " " + op + " ?";
            default:
                throw new InvalidOperationException($"Operator {@operator} is not known.");
        }
    }

    private static DataTable Read(string connectionString, string sql, List<object> values)
    {
        var table = new DataTable();
        // A "Provider=" key selects OleDb; any other string is taken as a SQL Server connection
        // string.
        var useOleDb = connectionString.Contains("Provider=", StringComparison.OrdinalIgnoreCase);
        using DbConnection connection = useOleDb
            ? new OleDbConnection(connectionString)
            : new SqlConnection(SqlBuilder.NormalizeConnectionString(connectionString));
        using var command = connection.CreateCommand();
        if (useOleDb)
        {
            command.CommandText = sql;
            foreach (var value in values)
            {
                var parameter = command.CreateParameter();
                parameter.Value = value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
        }
        else
        {
            // SqlClient takes named parameters: "?" number i becomes @p{i}.
            var index = 0;
            // Example: "[A] = ? AND [B] IN (?, ?)" becomes "[A] = @p0 AND [B] IN (@p1, @p2)",
            // matching the parameter names added below by position.
            command.CommandText = System.Text.RegularExpressions.Regex.Replace(sql, @"\?", _ => "@p" + index++);
            for (var i = 0; i < values.Count; i++)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = values[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
        }
        // Opened only after the command is built; the using declarations close it when the method
        // returns.
        connection.Open();
        using var reader = command.ExecuteReader();
        // Load takes the column schema and all rows from the reader.
        table.Load(reader);
        return table;
    }
}
