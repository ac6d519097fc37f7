/*
 * Builds a dependency tree for a configuration component by searching its property values for the
 * names of other components of the solution, then scripts the base entities met on the way as
 * CREATE TABLE and INSERT statements. GetDependencies resets the instance state that both script
 * methods read (the base-entity list and the last solution), so it must run before them, and each
 * call replaces the previous tree's entities. Build recurses through CandidateKinds and
 * Candidates, and NamesOutsideOwnName decides each edge.
 */
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;
using System.Reflection;
using System.Text;
using Microsoft.Data.SqlClient;
using Pelvevan.Application;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BasementCalls;
using Pelvevan.Models.EditModel.BusinessEnitytList;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Services;

public class EntityDependencyService : IEntityDependencyService
{
    private readonly ISearchEditService searchService;
    /// <summary>
    /// Base entities met by Build in the latest GetDependencies call, in first-met order and
    /// without duplicates; both script methods walk this list.
    /// </summary>
    private readonly List<BaseEntityEditModel> baseEntities = new();
    /// <summary>
    /// Solution of the latest GetDependencies call, whose configured OLE DB domains GetDataScript
    /// searches.
    /// </summary>
    private PelvevanSolution lastSolution;

    public EntityDependencyService(ISearchEditService searchService)
    {
        this.searchService = searchService;
    }

    /// <summary>The kinds a component of a kind can depend on (so a tree only runs downwards).</summary>
    private static Type[] CandidateKinds(object component) => component switch
    {
        BusinessControllerEditModel => new[] { typeof(PelvevanBusinessEntityEditModel), typeof(BusinessEntityEditModel), typeof(BusinessEntityListEditModel), typeof(BusinessControllerEditModel), typeof(LookUpEditModel), typeof(BasementCallEditModel) },
        PelvevanBusinessEntityEditModel => new[] { typeof(BusinessEntityEditModel), typeof(BusinessEntityListEditModel) },
        BusinessEntityEditModel => new[] { typeof(BaseEntityEditModel), typeof(LookUpEditModel), typeof(BasementCallEditModel) },
        BusinessEntityListEditModel => new[] { typeof(BusinessEntityEditModel) },
        BaseEntityEditModel => new[] { typeof(LookUpEditModel) },
        LookUpEditModel or BasementCallEditModel => Array.Empty<Type>(),
        _ => new[] { typeof(BusinessControllerEditModel), typeof(BusinessEntityEditModel), typeof(LookUpEditModel), typeof(BasementCallEditModel) },
    };

    /// <summary>
    /// Picks the store's components of a kind by the kind's type name; a kind with no arm yields
    /// nothing rather than failing.
    /// </summary>
    private static IEnumerable<BaseComponentEditModel> Candidates(SolutionEntityStore store, Type kind) => kind.Name switch
    {
        nameof(BaseEntityEditModel) => store.Get<BaseEntityEditModel>().OfType<BaseComponentEditModel>(),
        nameof(BusinessEntityEditModel) => store.Get<BusinessEntityEditModel>().OfType<BaseComponentEditModel>(),
        nameof(BusinessEntityListEditModel) => store.Get<BusinessEntityListEditModel>().OfType<BaseComponentEditModel>(),
        nameof(PelvevanBusinessEntityEditModel) => store.Get<PelvevanBusinessEntityEditModel>().OfType<BaseComponentEditModel>(),
        nameof(BusinessControllerEditModel) => store.Get<BusinessControllerEditModel>().OfType<BaseComponentEditModel>(),
        nameof(LookUpEditModel) => store.Get<LookUpEditModel>().OfType<BaseComponentEditModel>(),
        nameof(BasementCallEditModel) => store.Get<BasementCallEditModel>().OfType<BaseComponentEditModel>(),
        _ => Enumerable.Empty<BaseComponentEditModel>(),
    };

    public PelvevanDependencyEditModel GetDependencies(PelvevanSolution solution, BaseComponentEditModel component, bool recursive)
    {
        ArgumentNullException.ThrowIfNull(solution);
        ArgumentNullException.ThrowIfNull(component);
        // Reset on each call, so the scripts cover only this tree's base entities.
        lastSolution = solution;
        baseEntities.Clear();
        var store = SolutionEntityStore.For(solution);
        // The path set compares by reference, so distinct components that are equal by value are
        // still told apart.
        return Build(store, component, recursive, new HashSet<object>(ReferenceEqualityComparer.Instance));
    }

    private PelvevanDependencyEditModel Build(SolutionEntityStore store, BaseComponentEditModel component, bool recursive, HashSet<object> path)
    {
        // Only components passed through Build are recorded, so with recursive false only the root
        // can add a base entity.
        if (component is BaseEntityEditModel baseEntity && !baseEntities.Contains(baseEntity)) baseEntities.Add(baseEntity);
        // Type drops the "EditModel" suffix, e.g. BusinessEntityEditModel gives "BusinessEntity".
        var node = new PelvevanDependencyEditModel
        {
            Name = NameOf(component),
            Type = component.GetType().Name.Replace("EditModel", string.Empty),
            Model = component,
            ModelReferenceId = IdOf(component),
        };
        // The component stays on the path while its children are built, which keeps it from being
        // its own dependency and stops a cycle such as A naming B and B naming A from recursing
        // forever.
        path.Add(component);

        var ownName = NameOf(component);
        foreach (var kind in CandidateKinds(component))
        {
            foreach (var candidate in Candidates(store, kind))
            {
                if (path.Contains(candidate)) continue;
                var name = NameOf(candidate);
                if (string.IsNullOrEmpty(name)) continue;
                // The component's own name is no reference: a business entity named like its base
                // entity still names it inside (BaseEntity name="..."), which is what counts.
                if (!NamesOutsideOwnName(component, ownName, name)) continue;
                // Recursive mode builds the child's own subtree; otherwise the child is a leaf
                // node with the same fields.
                var child = recursive
                    ? Build(store, candidate, true, path)
                    : new PelvevanDependencyEditModel { Name = name, Type = candidate.GetType().Name.Replace("EditModel", string.Empty), Model = candidate, ModelReferenceId = IdOf(candidate) };
                // Each direct dependency of a controller records that controller's name.
                if (component is BusinessControllerEditModel controller) child.UsedInControllers.Add(controller.Name);
                node.Dependencies.Add(child);
            }
        }
        // Removed again so the same component can appear under other branches; a dependency shared
        // by two branches is repeated in each.
        path.Remove(component);
        return node;
    }

    /// <summary>
    /// Walks the public instance properties except Name, indexers and XmlIgnore ones, and returns
    /// true at the first property value in which SearchInDept reports the name; a getter that
    /// throws is skipped instead of aborting the tree.
    /// </summary>
    private bool NamesOutsideOwnName(object component, string ownName, string name)
    {
        foreach (var property in component.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (property.Name == "Name" || property.GetIndexParameters().Length > 0) continue;
            if (property.IsDefined(typeof(System.Xml.Serialization.XmlIgnoreAttribute), true)) continue;
            object value;
            try { value = property.GetValue(component); }
            catch { continue; }
            if (value != null && searchService.SearchInDept(value, name, true, true)) return true;
        }
        return false;
    }

    private static string NameOf(object model)
        => model.GetType().GetProperty("Name")?.GetValue(model) as string;

    /// <summary>
    /// A model with Id 7 gives "7"; with neither Id nor ID, or a null id, the name is used.
    /// </summary>
    private static string IdOf(object model)
        => (model.GetType().GetProperty("Id") ?? model.GetType().GetProperty("ID"))?.GetValue(model)?.ToString() ?? NameOf(model);

    public string GetSqlScript()
    {
        var script = new StringBuilder();
        foreach (var baseEntity in baseEntities)
        {
            // Entities without a BusinessObjectName have no table to script; each CREATE statement
            // gets its own GO batch separator.
            if (string.IsNullOrWhiteSpace(baseEntity.BusinessObjectName)) continue;
            script.AppendLine(SqlBuilder.CreateTableQuery(baseEntity, null));
            script.AppendLine("GO");
        }
        return script.ToString();
    }

    public string GetDataScript()
    {
        var script = new StringBuilder();
        foreach (var baseEntity in baseEntities)
        {
            if (string.IsNullOrWhiteSpace(baseEntity.BusinessObjectName)) continue;
            // The entity's domain is matched by OLE DB identifier among the last solution's
            // domains; a null anywhere along the solution's chain gives no domain.
            var domain = lastSolution?.Configuration?.Domains?.OleDB?.FirstOrDefault(x => x.Identifier == baseEntity.Domain?.OleDB?.OleDBIdentifier);
            if (domain == null)
            {
                script.AppendLine($"-- {baseEntity.BusinessObjectName}: no domain, no rows read");
                continue;
            }
            // Only database, connection, platform and argument errors become a comment line, so
            // the script goes on with the next entity; other exceptions propagate.
            try
            {
                AppendRows(script, baseEntity.BusinessObjectName, domain.ConnectionString);
            }
            catch (Exception e) when (e is DbException or InvalidOperationException or PlatformNotSupportedException or ArgumentException)
            {
                script.AppendLine($"-- {baseEntity.BusinessObjectName}: rows not read ({e.Message.Replace('\n', ' ')})");
            }
        }
        return script.ToString();
    }

    /// <summary>
    /// Brackets each dot-separated part and doubles any "]" inside: "dbo.[Orders]" gives
    /// "[dbo].[Orders]", "a]b" gives "[a]]b]".
    /// </summary>
    private static string Quote(string name)
        => string.Join(".", name.Split('.').Select(part => "[" + part.Trim().Trim('[', ']').Replace("]", "]]") + "]"));

    private static void AppendRows(StringBuilder script, string table, string connectionString)
    {
        // A connection string naming a provider is taken as OLE DB, any other as SQL Server; the
        // using declarations dispose reader, command and connection when the method ends.
        var useOleDb = connectionString.Contains("Provider=", StringComparison.OrdinalIgnoreCase);
        using DbConnection connection = useOleDb ? new OleDbConnection(connectionString) : new SqlConnection(SqlBuilder.NormalizeConnectionString(connectionString));
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT * FROM " + Quote(table);
        connection.Open();
        using var reader = command.ExecuteReader();
        var columns = Enumerable.Range(0, reader.FieldCount).Select(i => Quote(reader.GetName(i))).ToList();
        while (reader.Read())
        {
            // Each row becomes one INSERT with its values in column order, e.g. the row (true,
            // 1.5, it's) gives VALUES (1, 1.5, N'it''s').
            var values = Enumerable.Range(0, reader.FieldCount).Select(i => Literal(reader.GetValue(i)));
            script.Append("INSERT INTO ").Append(Quote(table)).Append(" (").Append(string.Join(", ", columns))
                  .Append(") VALUES (").Append(string.Join(", ", values)).AppendLine(");");
        }
    }

    /// <summary>A T-SQL literal of a value read from the database.</summary>
    private static string Literal(object value) => value switch
    {
        null or DBNull => "NULL",
        bool b => b ? "1" : "0",
        DateTime d => "'" + d.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) + "'",
        DateTimeOffset d => "'" + d.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz", CultureInfo.InvariantCulture) + "'",
        Guid g => "'" + g + "'",
        byte[] bytes => "0x" + Convert.ToHexString(bytes),
        IFormattable f when value is not string => f.ToString(null, CultureInfo.InvariantCulture),
        _ => "N'" + value.ToString()!.Replace("'", "''") + "'",
    };
}
