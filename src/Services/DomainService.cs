/*
 * Gathers the data the editor needs to choose and configure domains for a solution. It reports
 * which domain kinds are configured and lists the identifiers for a kind. For a base entity, it
 * builds candidate properties from one of three sources: OleDB table columns, the bundled
 * ExactOnline catalog, or OData metadata. Source types are mapped to the editor's data-type
 * strings. It also builds edit models for OleDB and OData entries and reads table lists from
 * INFORMATION_SCHEMA. The OData path first loads metadata through the injected OData service and
 * then reads the entities that service holds, so that call must finish first.
 */
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Models.ODataEditModel;
using Property = Pelvevan.Models.EditModel.Property;
using Pelvevan.Configuration;
using Pelvevan.Configuration.ExactOnline;
using Pelvevan.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.ViewModels;
using Pelvevan.Security;
using Pelvevan.Services.EditorServices;
using System.Data;
using System.Data.OleDb;
using System.Text.Json;

namespace Pelvevan.Blazor.Editor.Services
{
    public class DomainService : IDomainService
    {
        private readonly Pelvevan.Services.EditorServices.IEditorService editorService;

        /// <summary>
        /// Shared OData helper whose Entities collection reflects the last metadata document it
        /// loaded; GetAvailablePropertyListAsync depends on that state.
        /// </summary>
        private readonly IODataService oDataService;

        public DomainService(Pelvevan.Services.EditorServices.IEditorService editorService, IODataService oDataService)
        {
            this.editorService = editorService;
            this.oDataService = oDataService;
            Console.WriteLine(GetType().Name + " Initialized...");
        }
        /// <summary>
        /// Names come back in a fixed order: OleDB, Twilio, ESE, OData, ExactOnline. A kind is
        /// included only when its list is non-null and has at least one entry. The single OData
        /// list is split by ODataType, so one list holding both types yields both "OData" and
        /// "ExactOnline".
        /// </summary>
        public List<string> GetAvailableDomainNames(PelvevanSolution solution)
        {
            List<string> domainsNames = new();
            if (solution.Configuration.Domains.OleDB != null && solution.Configuration.Domains.OleDB.Count > 0) { domainsNames.Add("OleDB"); }
            if (solution.Configuration.Domains.Twilio != null && solution.Configuration.Domains.Twilio.Count > 0) { domainsNames.Add("Twilio"); }
            if (solution.Configuration.Domains.ESE != null && solution.Configuration.Domains.ESE.Count > 0) { domainsNames.Add("ESE"); }
            // The null-conditional Any yields a nullable bool, null when the list is null, so
            // comparing with true treats a missing list as absent.
            if (solution.Configuration.Domains.OData?.Any(domain => domain.ODataType == "OData") == true) { domainsNames.Add("OData"); }
            if (solution.Configuration.Domains.OData?.Any(domain => domain.ODataType == "ExactOnline") == true) { domainsNames.Add("ExactOnline"); }
            return domainsNames;
        }

        /// <summary>
        /// Chooses the source from the entity's domain type; any other type returns an empty list.
        /// The OleDB branch also overwrites baseEntity.DbColumnInfos as a side effect, while the
        /// other branches leave the entity unchanged.
        /// </summary>
        public async Task<List<Property>> GetAvailablePropertyListAsync(PelvevanSolution solution, BaseEntityEditModel baseEntity)
        {
            var availableProperties = new List<Property>();

            switch (baseEntity.Domain.GetDomainType())
            {
                case "OleDB":

                    // Finds the configured OleDB entry by identifier; with no match the result
                    // stays empty and DbColumnInfos is not touched.
                    var identifier = solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == baseEntity.Domain.OleDB.OleDBIdentifier);
                    if (identifier != null)
                    {
                        List<DbColumnInfo> availableColumns = SqlBuilder.GetOledbDatabaseTableColumns(baseEntity.BusinessObjectName, identifier.ConnectionString);
                        // Stores the full column list on the entity, even if it is null, before
                        // any filtering.
                        baseEntity.DbColumnInfos = availableColumns;
                        if (availableColumns != null)
                        {
                            foreach (var item in availableColumns)
                            {

                                // Skips columns already mapped, comparing names without case, so
                                // an existing "CustomerId" hides a column named "CUSTOMERID".
                                if (!baseEntity.Properties.Property.Any(x => x.BaseEntityPropertyName.ToLower() == item.COLUMN_NAME.ToLower()))
                                {
                                    // MaxLength takes CHARACTER_MAXIMUM_LENGTH when present and 2
                                    // when it is null; an nvarchar(50) column gives 50, while an
                                    // int column with no length gives 2.
                                    availableProperties.Add(new()
                                    {
                                        BaseEntity = baseEntity,
                                        BaseEntityPropertyName = item.COLUMN_NAME,
                                        DataType = GetDataType(item),
                                        Label = new() { LabelText = item.COLUMN_NAME },
                                        PrimaryKey = item.IsPrimary,
                                        Input = new() { MaxLength = (int)(item.CHARACTER_MAXIMUM_LENGTH != null ? item.CHARACTER_MAXIMUM_LENGTH : 2) },
                                        Domain = new()
                                        {
                                            OleDB = new() { DataColumnName = item.COLUMN_NAME }
                                        },
                                        DbColumnInfo = item
                                    });
                                }
                            }
                        }
                    }
                    break;

                case "OData":
                    // An identifier with no matching OData entry ends the branch with an empty
                    // list.
                    var pelvevanOdataIdentifier = solution.Configuration.Domains.OData.FirstOrDefault(x => x.Identifier == baseEntity.Domain.OData.Identifier);
                    if (pelvevanOdataIdentifier == null)
                    {
                        break;
                    }
                    // ExactOnline properties come from the bundled catalog without any network
                    // call. Every documented property is listed, with no check against properties
                    // the entity already has.
                    if (pelvevanOdataIdentifier?.ODataType == "ExactOnline")
                    {
                        // A service name missing from the catalog throws instead of returning an
                        // empty list.
                        var endpoint = ExactOnlineCatalog.Current.Find(baseEntity.Domain.OData.ServiceName) ?? throw new InvalidOperationException("The selected Exact Online endpoint is not in the bundled catalog.");
                        foreach (var documentedProperty in endpoint.Properties)
                        {
                            availableProperties.Add(new()
                            {
                                BaseEntity = baseEntity,
                                BaseEntityPropertyName = documentedProperty.Name,
                                DataType = MapExactDataType(documentedProperty.Type),
                                PrimaryKey = documentedProperty.Key,
                                Required = documentedProperty.Required,
                                Label = new() { LabelText = documentedProperty.Name },
                                Domain = new() { OData = new() { Property = documentedProperty.Name } }
                            });
                        }
                        break;
                    }

                    // Builds the metadata URL by trimming the base's trailing slash and the meta
                    // path's leading slash, defaulting to "$metadata". For example, base "svc/"
                    // with meta "/meta" gives "svc/meta", and base "svc" with no meta gives
                    // "svc/$metadata".
                    var res = await oDataService.GetEdmxObject(pelvevanOdataIdentifier.BaseURL.TrimEnd('/') + "/" + (pelvevanOdataIdentifier.Meta ?? "$metadata").TrimStart('/'));

                    // Reads the entities the service now holds and keeps those whose name equals
                    // the base entity's name.
                    foreach (var entityType in oDataService.Entities.Where(x => x.Name == baseEntity.Name))
                    {
                        string? serviceName = oDataService.GetAvailableEntitySetList().FirstOrDefault(x => x.EntityType.Contains(entityType.Name))?.Name;

                        if (entityType.Property != null && entityType.Property.Count > 0)
                        {
                            foreach (var property in entityType.Property)
                            {
                                // A failed parse leaves the default: a missing Nullable gives
                                // false and a MaxLength of "Max" gives 0. The parsed nullable flag
                                // then goes into Input.ReadOnly.
                                bool.TryParse(property.Nullable, out bool nullable);
                                int.TryParse(property.MaxLength, out int maxLength);
                                // Marks a property as key only when its name equals the single
                                // name in Key.PropertyRef.
                                var primaryKey = property.Name == entityType.Key.PropertyRef.Name ? true : false;
                                availableProperties.Add(new()
                                {
                                    BaseEntity = baseEntity,
                                    BaseEntityPropertyName = property.Name,
                                    DataType = oDataService.GetODataEntityType(property),
                                    PrimaryKey = primaryKey,
                                    Label = new() { LabelText = property.Name },
                                    Input = new() { ReadOnly = nullable, MaxLength = maxLength },
                                    Domain = new() { OData = new() { Property = property.Name } }
                                });
                            }
                        }
                    }
                    break;
            }
            return availableProperties;
        }

        /// <summary>
        ///  Gets the available domain identifiers.
        /// </summary>
        /// <param name="solution">Current Solution</param>
        /// <param name="domainName">Selected domain Name</param>
        /// <returns>A list of identifiers part of the selected domain</returns>
        public List<string> GetDomainsIdentifiers(PelvevanSolution solution, String domainName)
        {
            List<string> domainNames = new List<string>();
            switch (domainName)
            {
                case "OleDB":
                    foreach (var item in solution.Configuration.Domains.OleDB)
                    {
                        domainNames.Add(item.Identifier);
                    }
                    break;

                case "OData":
                case "ExactOnline":
                    foreach (var item in solution.Configuration.Domains.OData.Where(domain => domain.ODataType == domainName))
                    {
                        domainNames.Add(item.Identifier);
                    }
                    break;

                case "ESE":
                    foreach (var item in solution.Configuration.Domains.ESE)
                    {
                        domainNames.Add(item.Identifier);
                    }
                    break;
            }
            return domainNames;
        }

        /// <summary>
        /// Matching ignores case through ToLowerInvariant, so "Edm.Int64" becomes "long". Byte,
        /// SByte and Int16 map to "short", Single maps to "double", and unknown types fall back to
        /// "string".
        /// </summary>
        private static string MapExactDataType(string edmType)
        {
            return edmType.ToLowerInvariant() switch
            {
                "edm.boolean" => "bool",
                "edm.byte" or "edm.int16" or "edm.sbyte" => "short",
                "edm.datetime" => "datetime",
                "edm.datetimeoffset" => "datetimeoffset",
                "edm.decimal" => "decimal",
                "edm.double" => "double",
                "edm.single" => "double",
                "edm.guid" => "guid",
                "edm.int32" => "int",
                "edm.int64" => "long",
                "edm.string" => "string",
                "edm.time" => "time",
                "edm.binary" => "oledbimage",
                _ => "string"
            };
        }

        /// <summary>
        /// Lowercases the column's DATA_TYPE text before matching, so "NVarChar" gives "string".
        /// Decimal, money, smallmoney and real all map to "float". Types not listed return an empty
        /// string.
        /// </summary>
        private string GetDataType(DbColumnInfo columnInfo)
        {

            switch (columnInfo.DATA_TYPE.ToString().ToLower())
            {
                case "bigint":
                    return "long";
                case "binary":
                    return "oledbimage";
                case "bit":
                    return "bool";
                case "char":
                    return "string";
                case "date":
                    return "date";
                case "datetime":
                    return "datetime";
                case "datetime2":
                    return "datetime";
                case "datetimeoffset":
                    return "datetimeoffset";
                case "decimal":
                    return "float";
                case "float":
                    return "float";
                case "int":
                    return "int";
                case "money":
                    return "float";
                case "nchar":
                    return "string";
                case "nvarchar":
                    return "string";
                case "real":
                    return "float";
                case "smalldatetime":
                    return "datetime";
                case "smallint":
                    return "short";
                case "smallmoney":
                    return "float";
                case "structured":
                    return "datatable";
                case "text":
                    return "string";
                case "time":
                    return "time";
                case "timestamp":
                    return "oledbimage";
                case "tinyint":
                    return "short";
                case "udt":
                    return "object";
                case "uniqueidentifier":
                    return "guid";
                case "varbinary":
                    return "oledbimage";
                case "varchar":
                    return "string";
                case "variant":
                    return "object";
                case "xml":
                    return "string";
                default:
                    break;
            }
            return "";
        }

        /// <summary>
        /// Returns a List of OldbEditModel objects of the provided solution.
        /// </summary>
        /// <param name="solutionId">The solution id as string.</param>
        /// <returns>A List of OldbEditModel objects.</returns>
        public List<OleDBEditModel> GetOldbDomainList(string solutionId)
        {
            // Looks the solution up by configuration ID in the application's loaded solutions and
            // delegates to the overload below.
            var pelvevanSolution = PelvevanApplication.Instance.Solutions.FirstOrDefault(x => x.Configuration.ID == solutionId);
            return GetOldbDomainList(pelvevanSolution);
        }

        /// <summary>
        /// Builds one edit model per configured OleDB entry, returning an empty list when the OleDB
        /// list is null.
        /// </summary>
        public List<OleDBEditModel> GetOldbDomainList(PelvevanSolution pelvevanSolution)
        {
            List<OleDBEditModel> oleDBEditModels = new();
            if (pelvevanSolution.Configuration.Domains.OleDB != null)
            {
                foreach (var item in pelvevanSolution.Configuration.Domains.OleDB)
                {
                    OleDBEditModel oleDBModel = new();
                    oleDBModel.Identifier = item.Identifier;
                    // Keeps the stored value as the encrypted form, and the decrypted text goes
                    // into ConnectionString next to it.
                    oleDBModel.ConnectionStringEncrypted = item.ConnectionString;

                    // The key is derived from the solution's configuration ID, so every entry in
                    // one solution is decrypted with the same key.
                    IDecryptor decryptor = new Decryptor(SecurityUtils.GenerateKey(pelvevanSolution.Configuration.ID, 1));
                    oleDBModel.ConnectionString = decryptor.Decrypt(oleDBModel.ConnectionStringEncrypted);
                    // The entry's OleDBType is carried over into the MSSQLSERVER field.
                    oleDBModel.MSSQLSERVER = item.OleDBType;
                    oleDBModel.Registered = item.Registered;
                    oleDBEditModels.Add(oleDBModel);
                }
            }
            return oleDBEditModels;
        }

        /// <summary>
        /// Any exception is written to the console and swallowed. The method then returns whatever
        /// rows were gathered, which is empty when the query itself fails.
        /// </summary>
        public List<DbTableInfo> GetOledbDataBaseTableSchema(string connectionString)
        {
            List<DbTableInfo> tableInfos = new List<DbTableInfo>();
            try
            {
                using (OleDbConnection conn = new OleDbConnection(connectionString))
                {
                    String sql = "SELECT * FROM INFORMATION_SCHEMA.TABLES";
                    OleDbDataAdapter da = new OleDbDataAdapter(sql, conn);
                    DataSet ds = new DataSet();
                    // The adapter opens and closes the connection itself during Fill, so no
                    // explicit Open is needed.
                    da.Fill(ds, "TableNames");

                    // Tables[0] is the "TableNames" table that Fill just created.
                    if (ds.Tables[0].Rows.Count > 0)
                    {

                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            tableInfos.Add(new()
                            {
                                Table_CATALOG = row["Table_CATALOG"].ToString(),
                                TABLE_NAME = row["TABLE_NAME"].ToString(),
                                TABLE_SCHEMA = row["TABLE_SCHEMA"].ToString(),
                                TABLE_TYPE = row["TABLE_TYPE"].ToString()
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return tableInfos;
        }

        /// <summary>
        /// Returns display and value pairs for a combo box. The "OData" entry covers every OData
        /// entry regardless of ODataType, and Twilio is not offered.
        /// </summary>
        public List<PelvevanComboBoxModel> GetAvailableDomains(PelvevanSolution solution)
        {
            List<PelvevanComboBoxModel> domainNames = new();

            if (solution.Configuration.Domains.OleDB.Count > 0)
            {
                domainNames.Add(new PelvevanComboBoxModel("Sql Databases", "OleDB"));
            }

            if (solution.Configuration.Domains.OData.Count > 0)
            {
                domainNames.Add(new PelvevanComboBoxModel("OData Domains", "OData"));
            }

            if (solution.Configuration.Domains.ESE.Count > 0)
            {
                domainNames.Add(new PelvevanComboBoxModel("ESE Domains", "ESE"));
            }

            return domainNames;
        }

        /// <summary>
        /// Includes only entries whose ODataType is "OData", so ExactOnline entries are left out;
        /// only the identifier and base URL are copied.
        /// </summary>
        public List<OdataEditModel> GetOdataDomainList(PelvevanSolution pelvevanSolution)
        {
            List<OdataEditModel> odataEditModels = new();
            if (pelvevanSolution.Configuration.Domains.OData != null)
            {
                foreach (var item in pelvevanSolution.Configuration.Domains.OData.Where(domain => domain.ODataType == "OData"))
                {
                    OdataEditModel oDataModel = new();
                    oDataModel.Identifier = item.Identifier;
                    oDataModel.BaseUrl = item.BaseURL;

                    IDecryptor decryptor = new Decryptor(SecurityUtils.GenerateKey(pelvevanSolution.Configuration.ID, 1));
                    odataEditModels.Add(oDataModel);
                }
            }
            return odataEditModels;
        }
    }
}
