/*
 * Manages database schema through OLE DB connections on behalf of a solution's base entities. It
 * probes the server, lists catalogs, creates and drops databases, creates tables and columns, and
 * adds an Id key and the audit columns Created, CreatedBy, Modified and ModifiedBy. For a base
 * entity, the connection string comes from the solution's configured OleDB domain whose
 * `Identifier` equals the entity's `OleDBIdentifier`. After an ALTER TABLE succeeds, the new
 * column is mirrored into the edit model through `AddBaseEntityProperty` and into the matching
 * business entity through `UpdateBusinessEntity`. Small switch helpers supply the data type,
 * ordinal position and dynamic source for each audit column. Every statement goes through
 * `RunSql`, which turns any failure into `false`.
 */
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Pluralize.NET;
using Pelvevan.Application;
using Pelvevan.Configuration;
using Pelvevan.Core;
using Pelvevan.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.ViewModels;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Xml.Serialization;

namespace Pelvevan.Blazor.Editor.Services
{
    public class OledbService : IOledbService
    {
        /// <summary>
        /// Shared error list: `GetAvailableTables` and `IsServerAvailable` replace it at the start,
        /// so it holds only the errors of the latest of those calls.
        /// </summary>
        public Errors Errors { get; set; }

        private readonly IEditorService editorService;
        private readonly IDomainService domainService;
        private readonly IBusinessEntityEditService businessEES;
        private readonly IPluralize pluralizer;
        private readonly IUserService userService;
        private readonly IPelvevanControllerEditService pelvevanControllerEditService;
        private readonly IBusinessEntityEditService businessEntityEditService;


        public OledbService(IEditorService editorService, IDomainService domainService, IBusinessEntityEditService businessEES, IPluralize pluralizer, IUserService userService, IPelvevanControllerEditService pelvevanControllerEditService, IBusinessEntityEditService businessEntityEditService)
        {
            Errors = new Errors();
            this.editorService = editorService;
            this.domainService = domainService;
            this.businessEES = businessEES;
            this.pluralizer = pluralizer;
            this.userService = userService;
            this.pelvevanControllerEditService=pelvevanControllerEditService;
            this.businessEntityEditService=businessEntityEditService;
            Console.WriteLine(this.GetType().Name+" Initialized...");
        }




        /// <summary>
        /// Returns `false` only when no OleDB domain matches. Otherwise it returns `true` even if
        /// an ALTER TABLE fails. Column names are compared exactly, so an existing "created" column
        /// does not count as "Created". The table name is taken from the first column info, so the
        /// table must already have at least one column.
        /// </summary>
        public bool TryAddCreator(PelvevanSolution solution, BaseEntityEditModel baseEntityModel)
        {

            var conn = solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == baseEntityModel.Domain.OleDB.OleDBIdentifier);


            if (conn is not null)
            {
                baseEntityModel.DbColumnInfos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, conn.ConnectionString); ;
                if (!baseEntityModel.DbColumnInfos.Any(x => x.COLUMN_NAME == "Created"))
                {

                    // The column is nullable with a `GETDATE()` default, so inserts that leave it
                    // out get the server's current time.
                    var createdSql = $"ALTER TABLE {baseEntityModel.DbColumnInfos.FirstOrDefault().TABLE_NAME} ADD Created DATETIME NULL DEFAULT GETDATE()";
                    var isAdded = RunSql(createdSql, conn.ConnectionString);
                    if (isAdded)
                    {
                        // The column list is read again so that `AddBaseEntityProperty` can find
                        // the new column's info; with the old list its `DbColumnInfo` would be
                        // null.
                        baseEntityModel.DbColumnInfos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, conn.ConnectionString); ;
                        AddBaseEntityProperty(baseEntityModel, "Created");
                        UpdateBusinessEntity(solution, baseEntityModel, "Created");
                    }






                }
                if (!baseEntityModel.DbColumnInfos.Any(x => x.COLUMN_NAME == "CreatedBy"))
                {
                    var createdSql = $"ALTER TABLE {baseEntityModel.DbColumnInfos.FirstOrDefault().TABLE_NAME} ADD CreatedBy UNIQUEIDENTIFIER NULL";
                    var isAdded = RunSql(createdSql, conn.ConnectionString);
                    if (isAdded)
                    {
                        baseEntityModel.DbColumnInfos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, conn.ConnectionString); ;
                        AddBaseEntityProperty(baseEntityModel, "CreatedBy");
                        UpdateBusinessEntity(solution, baseEntityModel, "CreatedBy");
                    }
                }

                return true;
            }
            return false;
        }
        /// <summary>
        /// Needs a matching OleDB domain, because `conn` is used directly. The connection string is
        /// parsed with `SqlConnectionStringBuilder` to take `InitialCatalog`, which is passed to
        /// the query builder along with the model. The result is the `RunSql` result.
        /// </summary>
        public bool CreateTableFromBaseEntity(PelvevanSolution solution, BaseEntityEditModel bEditModel)
        {
            var conn = solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == bEditModel.Domain.OleDB.OleDBIdentifier);
            SqlConnectionStringBuilder sqlConString = new SqlConnectionStringBuilder(conn.ConnectionString);
            var query = SqlBuilder.CreateTableQuery(bEditModel, sqlConString.InitialCatalog);
            var isTableSql = RunSql(query,conn.ConnectionString);
            if(!isTableSql)
            {
                return false;
            }

            return true;


        }
        /// <summary>
        /// Works like `TryAddCreator` but for the Modified and ModifiedBy columns, with the same
        /// return rule: `false` only when no domain matches. The business-entity sources built for
        /// these columns also apply on update.
        /// </summary>
        public bool TryAddModifier(PelvevanSolution solution, BaseEntityEditModel baseEntityModel)
        {

            var conn = solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == baseEntityModel.Domain.OleDB.OleDBIdentifier);


            if (conn is not null)
            {
                baseEntityModel.DbColumnInfos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, conn.ConnectionString); ;
                if (!baseEntityModel.DbColumnInfos.Any(x => x.COLUMN_NAME == "Modified"))
                {

                    var modifiedSql = $"ALTER TABLE {baseEntityModel.DbColumnInfos.FirstOrDefault().TABLE_NAME} ADD Modified DATETIME NULL DEFAULT GETDATE()";
                    var isAdded = RunSql(modifiedSql, conn.ConnectionString);
                    if (isAdded)
                    {
                        baseEntityModel.DbColumnInfos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, conn.ConnectionString); ;
                        AddBaseEntityProperty(baseEntityModel, "Modified");
                        UpdateBusinessEntity(solution, baseEntityModel, "Modified");
                    }
                }
                if (!baseEntityModel.DbColumnInfos.Any(x => x.COLUMN_NAME == "ModifiedBy"))
                {

                    var modifiedSql = $"ALTER TABLE {baseEntityModel.DbColumnInfos.FirstOrDefault().TABLE_NAME} ADD ModifiedBy UNIQUEIDENTIFIER NULL";

                    var isAdded = RunSql(modifiedSql, conn.ConnectionString);
                    if (isAdded)
                    {
                        baseEntityModel.DbColumnInfos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, conn.ConnectionString); ;
                        AddBaseEntityProperty(baseEntityModel, "ModifiedBy");
                        UpdateBusinessEntity(solution, baseEntityModel, "ModifiedBy");
                    }
                }
                return true;
            }
            return false;

        }

        /// <summary>
        /// Reads the OLE DB Catalogs schema rowset, so each returned name is a row's CATALOG_NAME
        /// value. It first runs `IsServerAvailable` and, if that fails, returns its result
        /// unchanged. On success, `ResultObject` holds the list, which is empty when the schema
        /// table is null.
        /// </summary>
        public async Task<PelvevanActionResult> GetAvailableTables(string connectionString)
        {
            Errors = new Errors();


            PelvevanActionResult checkServerStatus = await IsServerAvailable(connectionString);
            if (checkServerStatus.Result == PelvevanActionResult.PelvevanActionsResults.failed)
            {
                return checkServerStatus;
            }

            List<string> tables = new List<string>();

            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                try
                {
                    connection.Open();
                    DataTable schemaTable = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Catalogs, null);

                    if (schemaTable != null)
                    {
                        foreach (DataRow row in schemaTable.Rows)
                        {
                            string tableName = row["CATALOG_NAME"].ToString();
                            tables.Add(tableName);
                        }
                    }

                    return new PelvevanActionResult { ResultObject = tables };

                }
                catch (OleDbException oe)
                {
                    Errors.Add(new Error(oe.Message));
                }
                catch (ArgumentException ae)
                {
                    Errors.Add(new Error(ae.Message));
                }
                catch (Exception e)
                {
                    Errors.Add(new Error(e.Message));
                }
                finally { connection.Dispose(); }
            }
            // Reached only after one of the catch blocks has recorded the exception message in
            // `Errors`.
            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.failed, Errors, "Failed to fetch the list of tables from server", null);
        }

        /// <summary>
        /// Before connecting, every occurrence of the initial catalog value is removed from the
        /// string. For example, "...;Initial Catalog=Shop;..." becomes "...;Initial Catalog=;...",
        /// so the probe opens the server without selecting that database. Any exception while
        /// opening is recorded in `Errors` and produces a failed result.
        /// </summary>
        public async Task<PelvevanActionResult> IsServerAvailable(string connectionString, int timeout = 0)
        {
            Errors = new Errors();



            OleDbConnectionStringBuilder oleDbConnectionString = new OleDbConnectionStringBuilder(connectionString);
            oleDbConnectionString.TryGetValue("initial catalog", out object catalog);

            if (catalog != null && catalog.ToString() != "")
            {
                connectionString = connectionString.Replace(catalog.ToString(), "");
            }

            OleDbConnection? connection = new OleDbConnection(connectionString);
            try
            {

                // Success is returned as soon as the connection opens; the `finally` block still
                // disposes it.
                await connection.OpenAsync();

                return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.success, null, "OleDB server is available", null);

            }
            catch (OleDbException oe)
            {
                Errors.Add(new Error(oe.Message));
            }
            catch (ArgumentException ae)
            {
                Errors.Add(new Error(ae.Message));
            }
            catch (Exception e)
            {
                Errors.Add(new Error(e.Message));
            }
            finally { connection.Dispose(); }
            return new PelvevanActionResult(PelvevanActionResult.PelvevanActionsResults.failed, Errors, "OleDB server is unavailable", null);

        }

        /// <summary>
        /// Null or empty text returns `false` without opening a connection. Each call opens its own
        /// connection and runs the text as a non-query. Any exception is written to the console and
        /// reported only as `false`, so callers cannot tell one failure cause from another.
        /// </summary>
        private static bool RunSql(string cmdText, string conString)
        {
            try
            {
                if (string.IsNullOrEmpty(cmdText))
                {
                    return false;
                }

                using OleDbConnection con = new OleDbConnection(conString);

                using OleDbCommand cmd = new OleDbCommand(cmdText, con);

                con.Open();
                cmd.ExecuteNonQuery();
                con.Close();

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Adds an edit-model property whose `DbColumnInfo` is the entry with exactly `columnName`
        /// in `DbColumnInfos`, or null if the list has none. With `Id` set, the property is a guid
        /// primary key. Otherwise `GetDataType` picks the type, which is an empty string for any
        /// name outside the four audit columns. It does not check for an existing property with
        /// that name; the callers only reach it after the column was just added.
        /// </summary>
        public void AddBaseEntityProperty(BaseEntityEditModel baseEntityModel, string columnName, bool Id = false)
        {
            var dbInfo = baseEntityModel.DbColumnInfos.FirstOrDefault(x => x.COLUMN_NAME == columnName);
            if (Id)
            {
                baseEntityModel.Properties.Property.Add(new Pelvevan.Models.EditModel.Property
                {
                    BaseEntity = baseEntityModel,
                    BaseEntityPropertyName = columnName,
                    DataType = "guid",
                    PrimaryKey = true,
                    Label = new Pelvevan.Models.EditModel.Label
                    {
                        LabelText = columnName
                    },
                    Input = new Pelvevan.Models.EditModel.Input(),
                    Domain = new Pelvevan.Models.EditModel.Domain
                    {
                        OleDB = new Pelvevan.Models.EditModel.OleDB
                        {
                            DataColumnName = columnName
                        }
                    },
                    DbColumnInfo = dbInfo
                });
            }
            else
            {
                baseEntityModel.Properties.Property.Add(new Pelvevan.Models.EditModel.Property
                {
                    BaseEntity = baseEntityModel,
                    BaseEntityPropertyName = columnName,
                    DataType = GetDataType(columnName),

                    Label = new Pelvevan.Models.EditModel.Label
                    {
                        LabelText = columnName
                    },
                    Input = new Pelvevan.Models.EditModel.Input(),
                    Domain = new Pelvevan.Models.EditModel.Domain
                    {
                        OleDB = new Pelvevan.Models.EditModel.OleDB
                        {
                            DataColumnName = columnName
                        }
                    },
                    DbColumnInfo = dbInfo
                });
            }

        }
        /// <summary>
        /// Finds the business entity whose `Name` equals the base entity's `Name`, then that
        /// entity's base-entity entry with the same name. `First` throws if that entry is missing.
        /// Nothing changes when the list is null or no business entity matches. The added property
        /// is hidden on add and update: the Id variant is also marked as not a list column, and the
        /// other variant is read-only with an ordinal position and a `Source`.
        /// </summary>
        void UpdateBusinessEntity(PelvevanSolution solution, BaseEntityEditModel baseEntityModel, string columnName, bool Id = false)
        {
            var businessEntities = businessEES.GetList(solution);

            if (businessEntities is not null)
            {
                var currentBusinessEntity = businessEntities.FirstOrDefault(x => x.Name == baseEntityModel.Name);
                if (currentBusinessEntity is not null)
                {
                    Pelvevan.Models.EditModel.BusinessEntity.BaseEntity be = currentBusinessEntity.BaseEntity.First(x => x.Name == baseEntityModel.Name);

                    if (Id)
                    {
                        be.Property.Add(new Pelvevan.Models.EditModel.BusinessEntity.Property
                        {
                            BaseEntityPropertyName = columnName,
                            Label = new Pelvevan.Models.EditModel.BusinessEntity.Label
                            {
                                LabelText = columnName,
                            },
                            Input = new Pelvevan.Models.EditModel.BusinessEntity.Input
                            {
                                ShowOnAddNew = false,
                                ShowOnUpdate = false
                            },
                            Search = new Pelvevan.Models.EditModel.BusinessEntity.Search(),
                            List = new Pelvevan.Models.EditModel.BusinessEntity.List
                            {
                                ListColumnField = "false"
                            },
                            Domain = new Pelvevan.Models.EditModel.BusinessEntity.Domain()
                        });
                    }
                    else
                    {
                        be.Property.Add(new Pelvevan.Models.EditModel.BusinessEntity.Property
                        {
                            BaseEntityPropertyName = columnName,
                            OrdinalPosition = GetOrdinalPosition(columnName),
                            Label = new Pelvevan.Models.EditModel.BusinessEntity.Label
                            {
                                LabelText = columnName
                            },
                            Input = new Pelvevan.Models.EditModel.BusinessEntity.Input
                            {
                                ShowOnAddNew = false,
                                ShowOnUpdate = false,
                                ReadOnly = "true",
                                EditableOnUpdate = false

                            },
                            Source = GetSourceModel( columnName),
                            Domain = new Pelvevan.Models.EditModel.BusinessEntity.Domain()
                        });
                    }
                }
            }






        }

        /// <summary>
        /// The audit columns get fixed positions: Created 100, CreatedBy 101, Modified 102,
        /// ModifiedBy 103. Any other name also gets 100.
        /// </summary>
        int GetOrdinalPosition(string columnName)
        {
            switch (columnName)
            {
                case "Created":
                    return 100;
                case "CreatedBy":
                    return 101;
                case "Modified":
                    return 102;
                case "ModifiedBy":
                    return 103;
                default:
                    return 100;
            }
        }
        /// <summary>
        /// Created and Modified map to "datetime", CreatedBy and ModifiedBy map to "guid", and any
        /// other name gives an empty string.
        /// </summary>
        string GetDataType(string columnName)
        {
            switch (columnName)
            {
                case "Created":
                    return "datetime";
                case "CreatedBy":
                    return "guid";
                case "Modified":
                    return "datetime";
                case "ModifiedBy":
                    return "guid";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Created and CreatedBy take their dynamic identifier only on add. Modified and ModifiedBy
        /// set both `OnAddNew` and `OnUpdate`. Any other name gets an empty `Source`.
        /// </summary>
        Pelvevan.Models.EditModel.BusinessEntity.Source GetSourceModel(string columnName)
        {
            switch (columnName)
            {
                case "Created":
                    return new Pelvevan.Models.EditModel.BusinessEntity.Source { DynamicIdentifier = "$$System:DateTimeNow$$", OnAddNew = true };

                case "CreatedBy":
                    return new Pelvevan.Models.EditModel.BusinessEntity.Source { DynamicIdentifier = "$$Security:UserControllerID$$", OnAddNew = true };

                case "Modified":
                    return new Pelvevan.Models.EditModel.BusinessEntity.Source { DynamicIdentifier = "$$System:DateTimeNow$$", OnAddNew = true,OnUpdate=true };

                case "ModifiedBy":
                    return new Pelvevan.Models.EditModel.BusinessEntity.Source { DynamicIdentifier = "$$Security:UserControllerID$$", OnAddNew = true,OnUpdate=true };

                default:
                    return new Pelvevan.Models.EditModel.BusinessEntity.Source();
            }
        }


        /// <summary>
        /// The key column is named from the singular form of the entity name plus "Id", so
        /// "Customers" gives "CustomerId". Returns `true` whenever a domain matches, even if the
        /// ALTER TABLE fails.
        /// </summary>
        public bool TryAddId(PelvevanSolution solution, BaseEntityEditModel baseEntityModel)
        {
            var conn = solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == baseEntityModel.Domain.OleDB.OleDBIdentifier);
            if (conn is not null)
            {

                string singlurName = pluralizer.Singularize(baseEntityModel.Name);
                List<DbColumnInfo> infos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, conn.ConnectionString);
                if (!infos.Any(x => x.COLUMN_NAME == singlurName + "Id"))
                {
                    // The column is NOT NULL and defaults to `NEWID()`. If the statement fails,
                    // for example because the table already has a primary key, `RunSql` returns
                    // `false` and neither model is changed.
                    string sql = $"ALTER TABLE {infos.FirstOrDefault().TABLE_NAME} ADD {singlurName}Id UNIQUEIDENTIFIER NOT NULL PRIMARY KEY DEFAULT NEWID()";
                    var isadded = RunSql(sql, conn.ConnectionString);
                    if (isadded)
                    {
                        AddBaseEntityProperty(baseEntityModel, singlurName + "Id", true);
                        UpdateBusinessEntity(solution, baseEntityModel, singlurName + "Id", true);
                    }
                }


                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the exact checks in the `TryAdd` methods, this compares names case-insensitively,
        /// so "createdby" matches "CreatedBy". Returns `false` when no domain matches.
        /// </summary>
        public bool ColumnIsAvailable(PelvevanSolution solution, BaseEntityEditModel baseEntityModel, string columnName)
        {
            var conn = solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == baseEntityModel.Domain.OleDB.OleDBIdentifier);
            if (conn is not null)
            {
                List<DbColumnInfo> infos = SqlBuilder.GetOledbDatabaseTableColumns(baseEntityModel.BusinessObjectName, conn.ConnectionString);
                foreach (var f in infos)
                {
                    if (f.COLUMN_NAME.ToLower() == columnName.ToLower())
                    {
                        return true;
                    }
                }

            }
            return false;
        }
        public bool CreateTableFromQuery(string query, string conString)
        {
            return RunSql(query, conString);
        }

        public void CreateNewProperties(BaseEntityEditModel beem, string dbName, string connectionString)
        {
            StringBuilder sqlCreateCommand = new StringBuilder();
            List<string> queryBuilderPrefixes = new List<string>();
        }

        /// <summary>
        /// Inside the N'...' literal each quote is doubled, and inside the brackets each "]" is
        /// doubled, so "a]b" becomes [a]]b]. `IF NOT EXISTS` makes a second call with the same name
        /// succeed without creating anything.
        /// </summary>
        public bool CreateDatabase(string databaseName, string conString)
        {
            var result = RunSql($"IF NOT EXISTS (SELECT name FROM sys.databases WHERE name = N'{databaseName?.Replace("'", "''")}') CREATE DATABASE[{databaseName?.Replace("]", "]]")}]", conString);
            return result;
        }
        /// <summary>
        /// Uses the same bracket escaping as `CreateDatabase`. Any SQL error, such as a missing
        /// database, comes back as `false`.
        /// </summary>
        public bool DropDatabase(string databaseName, string conString)
        {
            var result = RunSql("DROP DATABASE [" + databaseName?.Replace("]", "]]") + "];", conString);
            return result;
        }

        /// <summary>
        /// Runs one column-creation statement for each property whose `DbColumnInfo` is flagged
        /// `IsNewColumn`, in list order. It stops at the first failure and marks the result failed,
        /// and columns added before that failure stay in the database. `ResultObject` holds one
        /// message per attempted column. With no flagged properties, the result is success with an
        /// empty list. A matching OleDB domain is needed, because `conn` is used directly.
        /// </summary>
        public PelvevanActionResult CreateNewColumns(PelvevanSolution solution, BaseEntityEditModel beem)
        {
            var conn = solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == beem.Domain.OleDB.OleDBIdentifier);
            ConnectionStringBuilderModel csbm = SqlBuilder.TryParsConnectionString(conn.ConnectionString);
            List<string> cout = new List<string>();
            PelvevanActionResult saResult = new PelvevanActionResult { Result = PelvevanActionResult.PelvevanActionsResults.success };
            foreach (var item in beem.Properties.Property.Where(x => x.DbColumnInfo.IsNewColumn))
            {
                string sqlCommand = SqlBuilder.CreateNewColumnQuery(item, beem.BusinessObjectName, csbm.DatabaseName);
                var isRunSql = RunSql(sqlCommand, conn.ConnectionString);
                if (isRunSql)
                {
                    cout.Add($"New Column {item.BaseEntityPropertyName} added to {csbm.DatabaseName} successfully!");
                }
                else
                {
                    cout.Add("column " + item.BaseEntityPropertyName + " could not be added to " + csbm.DatabaseName);
                    saResult.Result = PelvevanActionResult.PelvevanActionsResults.failed;
                    break;
                }
            }

            saResult.ResultObject = cout;
            return saResult;
        }

    }
}
