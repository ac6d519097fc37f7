/*
 * Removes what a solution leaves behind: its configuration files on disk, its entry in the
 * application's solution list, and the database behind its first OleDB domain. Each step is a
 * separate public method, so callers choose which steps run and in what order. The file and
 * database steps log failures to the console instead of throwing them.
 */
using Pelvevan.Application;
using Pelvevan.BusinessControllers;
using Pelvevan.Extensions;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using System.Data.OleDb;
using System.Collections.Generic;

namespace Pelvevan.Blazor.Editor.Services
{
    public class SolutionCleanUpService
    {
        private readonly IOledbService oledbService;

        /// <summary>
        /// Built once in the constructor for the user logged in at that time; every factory from
        /// ControllerFactory reuses it.
        /// </summary>
        private AccessControllerNewFacade _ACNF;

        public SolutionCleanUpService(ISolutionService solutionService, 
            IAccessControllerNewFacadeFactory acnfFactory,
            IUserService userService, IEditorService editorService,IOledbService oledbService)
        {
            this.oledbService = oledbService;
            this._ACNF = acnfFactory.GetAccessControllerNewFacade(userService.GetLoggedInUser());
        }

        /// <summary>
        /// Each get creates a new factory around the same facade.
        /// </summary>
        private PelvevanCentralControllerFactory ControllerFactory
        {
            get { return new PelvevanCentralControllerFactory(_ACNF); }
        }


        public void CleanUpSolutionFiles(PelvevanSolution solution)
        {
            var appDir = PelvevanApplication.Instance.Configuration.ApplicationPath;
            
            // The configuration file and a .json file of the same name are targeted; Replace
            // changes every ".xml" in the name, so "Sales.xml" becomes "Sales.json". Both names
            // are combined with the application path, which Path.Combine ignores if a name is
            // already rooted.
            var paths = new List<string>();
            
            paths.Add(Path.Combine(appDir, solution.ConfigurationManager.ConfigurationFilename));
            paths.Add(Path.Combine(appDir, solution.ConfigurationManager.ConfigurationFilename.Replace(".xml", ".json")));

            foreach (var path in paths)
            {
                try
                {
                    // Each path is tried first as a file, then as a directory deleted recursively;
                    // an error on one path is logged and the loop moves on to the next.
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                        Console.WriteLine($"Deleted file: {path}");
                    }
                    else if (Directory.Exists(path))
                    {
                        Directory.Delete(path, recursive: true);
                        Console.WriteLine($"Deleted directory: {path}");
                    }
                    else
                    {
                        Console.WriteLine($"Not found: {path}");
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Error deleting '{path}': {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Removes the solution from the in-memory list and saves the application configuration;
        /// its files and database are left to the other methods.
        /// </summary>
        public void RemoveSolution(PelvevanSolution solution)
        {
            PelvevanApplication.Instance.Solutions.Remove(solution);
            PelvevanApplication.Instance.SaveConfiguration();
        }

        public void RemovePelvevanUsers(PelvevanSolution solution)
        {
        }

        public void RemoveDatabase(PelvevanSolution solution)
        {
            // Only the first OleDB domain is handled; any further OleDB domains are left alone.
            var oledb = solution.Configuration.Domains.OleDB.FirstOrDefault();
            if (oledb == null)
            {
                Console.WriteLine("No OleDB domain found.");
                return;
            }

            using (var conn = new OleDbConnection(oledb.ConnectionString))
            {
                try
                {
                    // The database name is read without opening the connection, so it comes from
                    // the connection string.
                    var schema = conn.Database;
                    var result = oledbService.DropDatabase(schema, oledb.ConnectionString);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }
    }
}
