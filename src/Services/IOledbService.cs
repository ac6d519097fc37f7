/*
 * Declares OLE DB database operations for base entities. These cover adding creator, modifier and
 * id members, checking whether a column exists, creating and dropping databases and tables,
 * probing the server and listing tables.
 */
using Pelvevan.Core;
using Pelvevan.Models.EditModel;
using Pelvevan.Application;


namespace Pelvevan.Blazor.Editor.Services
{
    public interface IOledbService
    {

        /// <summary>
        /// A settable Errors property sits beside methods that return only a bool, which carries no
        /// error detail itself.
        /// </summary>
        Errors Errors { get; set; }
        public bool TryAddCreator(PelvevanSolution solution, BaseEntityEditModel baseEntityModel);
       
        public bool TryAddModifier(PelvevanSolution solution, BaseEntityEditModel baseEntityModel);

        public bool TryAddId(PelvevanSolution solution, BaseEntityEditModel baseEntityModel);

        public bool ColumnIsAvailable(PelvevanSolution solution, BaseEntityEditModel baseEntityModel, string columnName);

        public bool CreateTableFromBaseEntity(PelvevanSolution solution, BaseEntityEditModel bEditModel);

        public bool CreateDatabase(string databaseName, string conString);

        public bool CreateTableFromQuery(string query, string conString);

        /// <summary>
        /// This and GetAvailableTables run asynchronously and return a PelvevanActionResult instead
        /// of a bool. The timeout defaults to 0.
        /// </summary>
        Task<PelvevanActionResult> IsServerAvailable(string connectionString, int timeout = 0);

        Task<PelvevanActionResult> GetAvailableTables(string connectionString);

        void CreateNewProperties(BaseEntityEditModel beem, string dbName, string connectionString);

        PelvevanActionResult CreateNewColumns(PelvevanSolution solution, BaseEntityEditModel beem);

        bool DropDatabase(string databaseName, string conString);
    }
}
