/*
 * Sets up a new solution end to end for the logged-in partner. Validate checks that the solution
 * name, realm, access controllers and user name are free. It then registers the solution, its
 * access controllers, the first user and that user's role in the central store. CreateNewSolution
 * writes the solution XML, adds the solution to the application file, restarts the application and
 * creates the database. It then imports the selected package's dependencies, saves the
 * configurations and links the first user to its database row. Every step reads and fills the
 * shared NewSolutionInputModel and reports through OnProgress, so the input model must be filled
 * and OnProgress set before any step runs.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Pluralize.NET;
using Pelvevan.Application;
using Pelvevan.BusinessControllers;
using Pelvevan.Configuration;
using Pelvevan.Core;
using Pelvevan.Models;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Models.NewSolutionInputModels;
using Pelvevan.Models.Template;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using static Pelvevan.Core.PelvevanActionResult;
using Blazored.Toast.Services;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Configuration.ExactOnline;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Extensions;
using Pelvevan.Services;
using Pelvevan.Models.EditModel.BusinessEnitytList;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;
using Domain = Pelvevan.Models.EditModel.Domain;
using OleDB = Pelvevan.Models.EditModel.OleDB;
using Property = Pelvevan.Models.EditModel.Property;



namespace Pelvevan.Blazor.Editor.Services
{
    /// <summary>
    /// Every public step reads its values from the injected NewSolutionInputModel rather than from
    /// its arguments, and Validate and CreateNewSolution write generated IDs back into it. The same
    /// instance must therefore carry state from validation through creation.
    /// </summary>
    public class NewSolutionService : INewSolutionService
    {
        private readonly JsonSerializerSettings jsonSerializerSettings;
        /// <summary>
        /// Shared input model: holds the user's form values and receives generated values such as
        /// the access controller IDs, the initial user ID, RootDestination and SolutionFileName.
        /// </summary>
        private readonly NewSolutionInputModel nsim;
        private readonly IEditorService editorService;
        private readonly IUserService _userService;
        /// <summary>
        /// Access facade bound to the user who was logged in when this service was constructed;
        /// every controller the factory hands out works through it.
        /// </summary>
        private readonly AccessControllerNewFacade _ACNF;
        private readonly IOledbService oledbService;
        private readonly IDomainService domainService;
        private readonly IPluralize pluralizer;
        private readonly IBaseEntityEditService baseEntityES;
        private readonly IBusinessEntityEditService businessEntityES;
        private readonly IPelvevanControllerEditService pelvevanControlerEditService;
        private readonly IPelvevanBusinessEntityEditService pelvevanBusinessEntityES;
        private readonly IToastService toastService;
        private readonly ILookupEditService lookupES;
        private readonly IBasementCallEditService basementCallES;
        private readonly IBusinessEntityListEditService businessEntityListES;
        private Errors errors;
        private readonly IWebHostEnvironment webHostEnvironment;
        private int ProgressTotal;
        /// <summary>
        /// Incremented once per LogProgress call and passed to OnProgress together with
        /// ProgressTotal.
        /// </summary>
        private int ProgressCount;
        public Errors Errors { get {  return errors; } set { errors = value; } }
        /// <summary>
        /// Builds a new factory on every access, so each use of ControllerFactory.X gets a
        /// controller from a fresh factory over the same access facade.
        /// </summary>
        private PelvevanCentralControllerFactory ControllerFactory
        {
            get
            {

                    return new PelvevanCentralControllerFactory(_ACNF);


            }
        }
        public ISolutionService SolutionService { get; }
        public Action OnProgressCompleted { get; set; }
        /// <summary>
        /// Receives (ProgressTotal, ProgressCount, message) from LogProgress; it is invoked without
        /// a null check, so it must be assigned before any method that logs progress.
        /// </summary>
        public Action<int, int, string> OnProgress { get; set; }

        public NewSolutionService(JsonSerializerSettings jsonSerializerSettings, NewSolutionInputModel nsim, IEditorService editorService, IUserService userService, IAccessControllerNewFacadeFactory acnfFactory, ISolutionService solutionService, IOledbService oledbService, IDomainService domainService, IPluralize pluralizer, IBaseEntityEditService baseEntityES, IBusinessEntityEditService businessEntityES, IPelvevanControllerEditService pelvevanControlerEditService, IPelvevanBusinessEntityEditService pelvevanBusinessEntityES, IToastService toastService, ILookupEditService lookupES, IBasementCallEditService basementCallES, IBusinessEntityListEditService businessEntityListES, IWebHostEnvironment webHostEnvironment)
        {
            ProgressCount = 0;
            errors = new Errors();
            this.jsonSerializerSettings = jsonSerializerSettings;
            this.nsim = nsim;
            this.editorService = editorService;

            this._userService = userService;
            this.SolutionService = solutionService;

            this.oledbService = oledbService;

            this.domainService = domainService;
            this.pluralizer = pluralizer;
            this.baseEntityES = baseEntityES;

            this.businessEntityES = businessEntityES;
            this.pelvevanControlerEditService = pelvevanControlerEditService;
            this.pelvevanBusinessEntityES = pelvevanBusinessEntityES;

            this.toastService = toastService;

            this.lookupES = lookupES;
            this.basementCallES = basementCallES;
            this.businessEntityListES = businessEntityListES;
            this.webHostEnvironment = webHostEnvironment;
            // Resolved once at construction, so later calls keep acting as this user even if the
            // session's user changes.
            _ACNF = acnfFactory.GetAccessControllerNewFacade(userService.GetLoggedInUser(null));


        }

        /// <summary>
        /// Fails when the solution controller already finds an entity for nsim.SolutionName; a null
        /// search result means the name is free.
        /// </summary>
        public PelvevanActionResult CheckIfSolutionAvailable(string solutionName)
        {
            var errors = new Errors();

            var scc = ControllerFactory.PelvevanSolutionController;

            var result = scc.SearchEntity(nsim.SolutionName);

            if (result != null)
            {

                errors.Add(new(nsim.SolutionName + " as solution name is already used!"));

                return new PelvevanActionResult(PelvevanActionsResults.FAIL, errors);

            }
            else
            {

                return new PelvevanActionResult();

            }

        }

        /// <summary>
        /// The realm counts as taken when any solution entity is returned for nsim.Realm, searched
        /// with a null first filter.
        /// </summary>
        public PelvevanActionResult CheckIfRealmAvailable(string realm)
        {

            var errors = new Errors();

            var scc = ControllerFactory.PelvevanSolutionController;

            var result = scc.SearchEntities(null, nsim.Realm);

            if (result.Count != 0)
            {


                errors.Add(new(nsim.Realm + " as realm name is already used!"));

                return new PelvevanActionResult(PelvevanActionsResults.FAIL, errors);

            }
            else
            {
                return new PelvevanActionResult();
            }


        }

        public PelvevanActionResult CheckIfUserNameAvailable(string userName, string realm)
        {

            var errors = new Errors();

            var result = _ACNF.GetPelvevanUserByUsername(realm + "\\" + userName);


            var validUsername = result.Count == 0;

            if (!validUsername)
            {

                errors.Add(new("Username Validation failed!"));

                return new PelvevanActionResult(PelvevanActionsResults.FAIL, errors);

            }

            else
            {
                return new PelvevanActionResult();
            }

        }

        /// <summary>
        /// Runs every check and gathers their errors instead of stopping at the first failure, so
        /// the caller sees all conflicts at once. Three progress messages are logged on the success
        /// path and two when it fails.
        /// </summary>
        public async Task<PelvevanActionResult> ValidateSolution()
        {
            var errors = new Errors();
            var actionResult = new PelvevanActionResult();

            var solutionValidationResult = CheckIfSolutionAvailable(nsim.SolutionName);

            if (solutionValidationResult.Result == PelvevanActionsResults.FAIL)
            {
                errors.AddRange(solutionValidationResult.Errors);
            }

            await LogProgress("Solution validated");

            var realmAvailableResult = CheckIfRealmAvailable(nsim.Realm);

            if (realmAvailableResult.Result == PelvevanActionsResults.FAIL)
            {
                errors.AddRange(realmAvailableResult.Errors);
            }

            var accessControllerController = ControllerFactory.PelvevanAccessControllerController;

            // The access controller check is keyed on the solution name; any existing controller
            // for that name fails validation.
            var validAccessController = accessControllerController.SearchEntities(nsim.SolutionName).Count == 0;
            if (!validAccessController)
            {

                errors.Add(new("AccessController Validation failed!"));

            }

            var checkUserResult = CheckIfUserNameAvailable(nsim.UserName, nsim.Realm);

            if (checkUserResult.Result == PelvevanActionsResults.FAIL)
            {
                errors.AddRange(checkUserResult.Errors);
            }

            await LogProgress("UserName is validated!");

            // Returns here with the collected errors, before the later progress message is logged.
            if (errors.Count > 0)
            {
                return new PelvevanActionResult(PelvevanActionsResults.FAIL, errors, "solution validation failed!");
            }

            await LogProgress("Email is validated!");

            if (errors.Count > 0)
            {
                return new PelvevanActionResult(PelvevanActionsResults.FAIL, errors);
            }

            return new PelvevanActionResult();
        }


        /// <summary>
        /// Writes to the central store only after ValidateSolution succeeds; a failed validation
        /// result is returned unchanged. The writes run in order: solution, three access
        /// controllers, user, role link. The solution and user writes can stop the sequence early,
        /// while the access controller and role link writes are not checked.
        /// </summary>
        public async Task<PelvevanActionResult> Validate()
        {

            var validationResult = await ValidateSolution();
            if (validationResult.Result == PelvevanActionsResults.SUCCESS)
            {
                var consumerUsername = nsim.SolutionName + "_ConsumerUser";

                var solutionController = ControllerFactory.PelvevanSolutionController;

                //in the solution controller, the baseurl should be similar to nsim property. OK
                var partner = _userService.GetLoggedInPartner();
                // The logged-in partner's CurrentMainPublisherID is passed in both publisher
                // positions.
                solutionController.CreateEntity(nsim.SolutionID, nsim.SolutionName, nsim.Realm, nsim.BaseURL, null, partner.CurrentMainPublisherID, partner.CurrentMainPublisherID, null, nsim.Active);


                // The controller collects its own errors instead of throwing, so its Errors list
                // is checked and the controller is returned in the failure result.
                if (solutionController.Errors.Count > 0)
                {
                    return new PelvevanActionResult(PelvevanActionsResults.FAIL, solutionController.Errors, "SolutionController.CreateEntity method failed", solutionController);
                }
                await LogProgress(nsim.SolutionName + " is successfully registered in the Pelvevan Central!");

                //in the access controller, the default Type should be similar to nsim property OK
                nsim.InternalAccessControllerID = Guid.NewGuid();
                nsim.ExternalAccessControllerID = Guid.NewGuid();
                nsim.ConsumerAccessControllerID = Guid.NewGuid();

                // Only one of the internal and external controllers is flagged as default. For
                // example, with the internal type selected, the internal one gets true and the
                // external one false. The consumer controller is never the default.
                var defaultInternalType = nsim.DefaultAccessControllerType == AccessControllerFacadeConstants.ACCESSCONTROLLERTYPE_INTERNALUSER;
                var accessControllerController = ControllerFactory.PelvevanAccessControllerController;

                // The three IDs were generated just above and stored on nsim; CreateNewSolution
                // and ConfigureNewSolution do not regenerate them.
                accessControllerController.CreateEntity(nsim.InternalAccessControllerID, nsim.SolutionName, AccessControllerFacadeConstants.ACCESSCONTROLLERTYPE_INTERNALUSER, "User", "Users", defaultInternalType);
                accessControllerController.CreateEntity(nsim.ExternalAccessControllerID, nsim.SolutionName, AccessControllerFacadeConstants.ACCESSCONTROLLERTYPE_EXTERNALUSER, "", "", !defaultInternalType);
                accessControllerController.CreateEntity(nsim.ConsumerAccessControllerID, nsim.SolutionName, AccessControllerFacadeConstants.ACCESSCONTROLLERTYPE_CONSUMERUSER, "", "", false);
                await LogProgress("AccessControllers are successfully registered in the Pelvevan Central!");

                //define the userid as a new guid OK
                nsim.IntialUserId = Guid.NewGuid();
                // The first user joins the internal controller when that type is the default and
                // the external one in every other case.
                var accessControllerID = nsim.DefaultAccessControllerType == AccessControllerFacadeConstants.ACCESSCONTROLLERTYPE_INTERNALUSER ? nsim.InternalAccessControllerID : nsim.ExternalAccessControllerID;
                var userController = ControllerFactory.PelvevanUserController;
                var userName = nsim.UserName;
                var usernamePrefix = nsim.Realm + "\\";
                // Adds the realm prefix only when it is missing: "bob" in realm "acme" becomes
                // "acme\bob", while "acme\bob" stays as it is.
                if(!nsim.UserName.StartsWith(usernamePrefix)) {
                    userName = usernamePrefix + userName;

                }
                var userIsCreated = _userService.RegisterNewPelvevanUser(nsim.IntialUserId, nsim.SolutionName,userName , nsim.Password, nsim.Email, accessControllerID, nsim.DefaultLanguageCode, null, null, null, new DateTime(2025, 12, 31), nsim.UserControllerID);
                // Stops before the role link if the central store refused the user.
                if (!userIsCreated)
                {
                    return new PelvevanActionResult(PelvevanActionsResults.FAIL, new Errors { new("User:" + nsim.UserName + " could not be registered in the Pelvevan Central!") }, "RegisterNewPelvevanUser method failed");
                }

                await LogProgress("User:" + nsim.UserName + " is successfully registered in the Pelvevan Central!");

                var roleLinkController = ControllerFactory.PelvevanRoleLinkController;

                // Links the initial user ID generated above to the user-manager role type.
                roleLinkController.CreateEntity(nsim.IntialUserId, AccessControllerFacadeConstants.SILVERROLETYPEID_USERMANAGER);

                await LogProgress("Consumer User is successfully registered in the Pelvevan Central!");
                return new PelvevanActionResult();
            }

            return validationResult;

        }

        /// <summary>
        /// The solution XML and the application file are written before the database exists.
        /// SaveApplication restarts the application, so the solution is fetched again through
        /// SolutionService afterwards instead of reusing objects from before the restart.
        /// Dependencies must be imported before SaveSolutionConfigurations because ImportModel adds
        /// actions, cards, layouts and stylings to nsim.SelectedPackage.SolutionConfigurations. The
        /// first user's database row is linked only after the configuration is saved and the
        /// entities are reloaded.
        /// </summary>
        public async Task<PelvevanActionResult> CreateNewSolution()
        {
            //Set RootDestination in the form OK
            nsim.RootDestination = PelvevanApplication.Instance.Configuration.ApplicationPath;

            //Set SolutionFileName OK
            nsim.SolutionFileName = nsim.SolutionName + "_Solution.xml";

            var newSolutionEditModel = new PelvevanSolutionEditModel()
            {
                SolutionSettings = new SolutionSettings(nsim.SolutionID, nsim.SolutionName, nsim.DefaultLanguageCode, nsim.PartnerId)
                {
                    SolutionFileName = nsim.SolutionFileName,
                    Stylesheet = nsim.SolutionName.Replace(" ", "") + ".css",
                    SolutionDateFormat = nsim.DateFormat,
                    SolutionDateTimeFormat = nsim.SolutionDateTimeFormat,
                    SolutionTimeFormat = nsim.SolutionTimeFormat,

                }
            };

            // The logo is written only when data was uploaded; CopyFileToRoot throws when the name
            // would leave the content folder.
            if(nsim.LogoData != null)
            {
                await CopyFileToRoot(nsim.SolutionName, nsim.LogoName, nsim.LogoData);
            }



            if (!Directory.Exists(nsim.XmlPath))
            {
                Directory.CreateDirectory(nsim.XmlPath);
            }

            var solutionFilePath = Path.Combine(nsim.XmlPath, nsim.SolutionFileName);

            // The edit model is serialized to a string and loaded into an XmlDocument, which
            // XmlDocument.Save then writes to XmlPath.
            var xmlString = EditorService.MySerializer<PelvevanSolutionEditModel>.Serialize(newSolutionEditModel);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlString);
            xmlDoc.Save(solutionFilePath);

            await LogProgress(nsim.SolutionFileName + " is created in Xml directory!");

            //Load the sapplication OK
            var pelvevanApplication = editorService.GetPelvevanApplication();

            //Update the SASolutionEditModel OK
            var newSaSolution = new SASolutionEditModel()
            {
                Name = nsim.SolutionName,
                SolutionID = nsim.SolutionID.ToString(),
                Version = "1.0",
                Active = nsim.Active,
                PelvevanTheme = nsim.Theme,
                Domains = nsim.Domains,
                PelvevanBusinessControllerConfigurationFile = nsim.SolutionFileName
            };
            // With the default option, the mail and SMTP settings are copied from the
            // application-wide user management configuration; otherwise the form's own settings
            // object is used.
            if (nsim.UserDefaultPelvevanUsermanagement)
            {
                var sum = PelvevanApplication.Instance.Configuration.PelvevanUserManagement;
                newSaSolution.PelvevanUserManagement = new()
                {
                    ConfirmationEmailTemplate = sum.ConfirmationEmailTemplate,
                    LostPasswordEmailTemplate = sum.LostPasswordEmailTemplate,
                    MailFromAddress = sum.MailFromAddress,
                    SMTPEnableSSL = sum.EnableSSL,
                    SMTPServerAddress = sum.SmtpServerAddress,
                    SMTPServerLogin = sum.SmtpServerUsername,
                    SMTPServerPort = sum.SmtpServerPort,
                    SMTPServerUserName = sum.SmtpServerUsername
                };

            }
            else
            {
                newSaSolution.PelvevanUserManagement = nsim.SolutionUserManagement;
            }



            // The new solution becomes part of the application only once SaveApplication writes
            // the file and restarts.
            pelvevanApplication.Solutions.Solution.Add(newSaSolution);
            await SaveApplication(pelvevanApplication);



            //Set the solution and import the user management
            var solution = SolutionService.GetSolutionById(nsim.SolutionID.ToString());
            // Requires the reloaded solution to have at least one OleDB domain, because the first
            // one's ConnectionString is read without a null check.
            var databaseName = "";
            var serverConString = "";
            var identifier = solution.Configuration.Domains.OleDB.FirstOrDefault();
            using (var connection = new OleDbConnection(identifier.ConnectionString))
            {

                try
                {
                    databaseName = connection.Database;
                    // Removes the catalog segment to get a server-level connection string. For
                    // example, "Data Source=s;Initial Catalog=Shop;" becomes "Data Source=s;". The
                    // segment is removed only when it ends with a semicolon. If reading the name
                    // throws, both values stay empty and only the message is printed.
                    serverConString = identifier.ConnectionString.Replace("Initial Catalog=" + databaseName + ";", "");

                }
                catch (Exception ex)
                {

                    Console.WriteLine(ex.Message);
                }
            }
            await LogProgress("Creating Database!");

            // The returned flag is not checked, so import continues even if the database was not
            // created.
            var databaseCreated = oledbService.CreateDatabase(databaseName, serverConString);


            await LogProgress("Importing User Management system!");
            // Each top-level dependency is imported depth first, so nested dependencies and their
            // scripts run before the parent's own model.
            foreach (var dependency in nsim.SelectedPackage.Dependencies)
            {
                await ImportDependency(dependency, solution);

            }
            await LogProgress("User Management System is imported!!");

            // Persists the actions, cards, layouts and stylings gathered during the import loop
            // above.
            SolutionService.SaveSolutionConfigurations(solution, nsim.SelectedPackage.SolutionConfigurations);

            solution.ConfigurationManager.SaveConfiguration();

            editorService.ReloadEntities(solution);

            // Updates the row of the Users table whose [User] is 10000 with the form's name, email
            // and initial user ID.
            InsertUser(identifier);

            // Reads the database UserId of that same row and links it to the central user created
            // in Validate, which ties the two stores together.
            var userID = GetSuperUserId(identifier.ConnectionString);
            var userController = ControllerFactory.PelvevanUserController;

            userController.LinkUserControllerID(nsim.IntialUserId, userID);

            await LogProgress("Linking Initial User!");

            var pelvevanSolutionController = ControllerFactory.PelvevanSolutionController;
            // Activation comes last, so the solution is switched on only after its database, model
            // and first user are in place.
            pelvevanSolutionController.Activate(nsim.SolutionID, true);

            await LogProgress("Activating Solution!");
            await LogProgress("Done!");
            return new PelvevanActionResult();



        }

        /// <summary>
        /// Fills the row whose [User] value is 10000. That value matches the identity seed used for
        /// the user table in CreateAndConfigureDatabase, so with that table it is the first row
        /// inserted.
        /// </summary>
        private void InsertUser(PelvevanSolutionDomainOleDB identifier)
        {
            var parameters = new Dictionary<string, object>();
            parameters.Add("FirstName", nsim.FirstName);
            parameters.Add("LastName", nsim.LastName);
            parameters.Add("Email", nsim.Email);
            parameters.Add("PelvevanUserID", nsim.IntialUserId.ToString());

            // The positional ? markers are filled in dictionary insertion order: FirstName,
            // LastName, Email, PelvevanUserID.
            var insertSuperUser = @"UPDATE dbo.Users
                            SET FirstName = ?
                               ,LastName = ?
                               ,Email = ?
                              ,PelvevanUserID = ?
                            WHERE [User] = 10000";

            // Values are passed as parameters instead of being written into the SQL text.
            SqlBuilder.RunSql(parameters, insertSuperUser, identifier.ConnectionString);
        }

        /// <summary>
        /// Appends TrustServerCertificate and Encrypt only when the exact text with its trailing
        /// semicolon is absent, then normalizes the string for SqlConnection. ExecuteScalar returns
        /// the first column of the first row. If no row has [User] = 10000 it returns null, and the
        /// Guid cast then throws.
        /// </summary>
        private string GetSuperUserId(string conString)
        {
            // Check and append parameters if not already present
            if (!conString.Contains("TrustServerCertificate=True;"))
            {
                conString += "TrustServerCertificate=True;";
            }
            if (!conString.Contains("Encrypt=True;"))
            {
                conString += "Encrypt=True;";
            }

            // Normalize the connection string
            conString = SqlBuilder.NormalizeConnectionString(conString);
            var sqlSelectStmt = "SELECT [UserId] FROM Users WHERE [User] = 10000";
            using (var conn = new SqlConnection(conString))
            {
                using (var command = new Microsoft.Data.SqlClient.SqlCommand(sqlSelectStmt, conn))
                {
                    conn.Open();
                    var userId = (Guid)command.ExecuteScalar();

                    return userId.ToString();

                }
            }
        }

        /// <summary>
        /// Overwrites Xml/PelvevanApplication.xml under the application path, then restarts the
        /// application so the change takes effect; callers must not rely on cached solution objects
        /// after this.
        /// </summary>
        private async Task SaveApplication(PelvevanApplicationEditModel pelvevanApplication)
        {
            // The model is serialized to a string and round-tripped through XmlDocument before the
            // file is overwritten.
            var pelvevanApplicationXmlString = EditorService.MySerializer<PelvevanApplicationEditModel>.Serialize(pelvevanApplication);
            var pelvevanApplicationXml = new XmlDocument();
            pelvevanApplicationXml.LoadXml(pelvevanApplicationXmlString);
            pelvevanApplicationXml.Save(Path.Combine(PelvevanApplication.Instance.Configuration.ApplicationPath, "Xml", "PelvevanApplication.xml"));
            await LogProgress(nsim.SolutionName + " added to PelvevanApplication!");



            await LogProgress("Restarting PelvevanApplication!");
            // Progress is reported before and after the restart, so OnProgress sees the restart
            // begin and end.
            Pelvevan.Blazor.Startup.RestartPelvevanApplication(null);
            await LogProgress("PelvevanApplication Restarted!");

        }

        /// <summary>
        /// Writes the uploaded bytes to wwwroot/content/&lt;solution name without
        /// spaces&gt;/&lt;fileName&gt;. Both paths are resolved with GetFullPath first, so segments
        /// like ".." are applied before the containment check.
        /// </summary>
        private async Task CopyFileToRoot(string solutionName, string fileName, byte[] data)
        {
            var contentRoot = Path.GetFullPath(Path.Combine(webHostEnvironment.WebRootPath, "content"));
            var dirPath = Path.GetFullPath(Path.Combine(contentRoot, solutionName.Replace(" ", "")));
            var filePath = Path.GetFullPath(Path.Combine(dirPath, fileName));

            // The folder may equal the content root, which happens when the solution name is empty
            // after removing spaces; otherwise it must lie under it. The file must always lie
            // under the folder. For example, a fileName of "../x.png" resolves outside the folder
            // and throws.
            if ((dirPath != contentRoot && !IsInsideFolder(contentRoot, dirPath)) || !IsInsideFolder(dirPath, filePath))
            {
                throw new ArgumentException("The logo path must stay inside the content folder.", nameof(fileName));
            }

            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            // Overwrites any existing file with the same name.
            await File.WriteAllBytesAsync(filePath, data);
            await LogProgress("Logo Uploaded to Content Folder!");
        }

        /// <summary>
        /// Adds a trailing separator before comparing, so "/content/Shop2" is not treated as inside
        /// "/content/Shop". The comparison is ordinal, so it is case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            var prefix = baseFolder.EndsWith(Path.DirectorySeparatorChar) ? baseFolder : baseFolder + Path.DirectorySeparatorChar;
            return path.StartsWith(prefix, StringComparison.Ordinal);
        }

        /// <summary>
        /// Recurses into children first, then runs this dependency's pre-script, imports its model
        /// and runs its post-script. For example, a dependency A with children B and C imports B's
        /// subtree, then C's, then A.
        /// </summary>
        private async Task ImportDependency(PelvevanDependencyEditModel dependency, PelvevanSolution solution)
        {
            foreach (var subDependency in dependency.Dependencies)
            {
                await ImportDependency(subDependency, solution);
            }

            // Scripts run against the first OleDB domain's connection string; a null or empty
            // script is skipped.
            if (dependency.PreScript != null && dependency.PreScript.Length > 0)
            {
                var identifier = solution.Configuration.Domains.OleDB.FirstOrDefault();
                SqlBuilder.RunSql(dependency.PreScript, identifier.ConnectionString);
            }
            ImportModel(dependency.Model, solution, dependency);


            if (dependency.PostScript != null && dependency.PostScript.Length > 0)
            {
                var identifier = solution.Configuration.Domains.OleDB.FirstOrDefault();
                SqlBuilder.RunSql(dependency.PostScript, identifier.ConnectionString);
            }
        }

        /// <summary>
        /// Alternative set-up path that builds the database and base entities from
        /// nsim.SystemTables instead of importing a package. It requires the solution to have an
        /// OleDB domain and SystemTables to hold "Users", "Roles" and "UserRoles" entries.
        /// </summary>
        public async Task<PelvevanActionResult> ConfigureNewSolution(string solutionID)
        {
            var solution = SolutionService.GetSolutionById(solutionID);

            //Set Entities based on model OK
            var identifier = solution.Configuration.Domains.OleDB.FirstOrDefault();

            // Creates the database and the three system tables, each guarded by an existence
            // check, before any entity reads their columns.
            CreateAndConfigureDatabase(identifier);

            var baseEntities = new List<BaseEntityEditModel>();
            // Each entry maps a business object name (Key) to a table name (Value); the entity
            // name is the singular form of the table name, such as "Users" giving "User".
            foreach (var tableName in nsim.SystemTables)
            {
                BaseEntityEditModel newBaseEntityName = new BaseEntityEditModel
                {
                    Name = pluralizer.Singularize(tableName.Value),
                    BusinessObjectName = tableName.Key,
                    Domain = new Domain { OleDB = new OleDB { OleDBIdentifier = identifier.Identifier, DataTableName = tableName.Value } }
                };

                //Create BaseEntity
                await CreateAndPromoteBaseEntity(solution, newBaseEntityName);

            }

            // Saves and reloads once after all entities are created, not once per entity.
            solution.ConfigurationManager.SaveConfiguration();

            editorService.ReloadEntities(solution);

            // Reading the UserId before the update is fine because InsertUser changes only the
            // name, email and central user ID columns.
            var userId = GetSuperUserId(identifier.ConnectionString);
            //Insert User OK
            InsertUser(identifier);


            var userController = ControllerFactory.PelvevanUserController;

            userController.LinkUserControllerID(nsim.IntialUserId, userId.ToString());

            //Sets Access Controller name OK
            var pelvevanAccessController = ControllerFactory.PelvevanAccessControllerController;
            // Updates the access controller named after the solution with type code "I" and the
            // labels "User" and "Users".
            pelvevanAccessController.UpdateEntity(nsim.SolutionName, "I", "User", "Users", false);
            //Activate Solution

            var pelvevanSolutionController = ControllerFactory.PelvevanSolutionController;
            pelvevanSolutionController.Activate(nsim.SolutionID, true);

            return new PelvevanActionResult();
        }
        /// <summary>
        /// Returns a default result without reading solutionId or importing anything.
        /// </summary>
        public async Task<PelvevanActionResult> ImportSolutionConfigurations(string solutionId)
        {
            return new PelvevanActionResult();


        }

        /// <summary>
        /// Gets the PelvevanUSerManagement package resource
        /// </summary>
        /// <returns></returns>
        public async Task<PelvevanPackage> GetPelvevanUserManagementDependencies()
        {
            try
            {

                // Reads Templates/Initial/SystemUserManagement.json from the application's base
                // directory.
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "Initial", "SystemUserManagement.json");

                if (File.Exists(filePath))
                {
                    var json = await File.ReadAllTextAsync(filePath);
                    // These settings are set on the injected settings object itself, so they stay
                    // in effect for later users of that same instance. TypeNameHandling.Objects
                    // lets the JSON choose concrete model types through its type names.
                    jsonSerializerSettings.TypeNameHandling = TypeNameHandling.Objects;
                    jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                    var package = JsonConvert.DeserializeObject<PelvevanPackage>(json, jsonSerializerSettings);

                    return package;
                }
                else
                {
                    // A missing file is raised as FileNotFoundException, which the catch below
                    // prints and rethrows.
                    throw new FileNotFoundException("Package file not found.", filePath);
                }

            }

            catch (Exception e)
            {

                Console.WriteLine(e.Message);
                throw;
            }

        }



        /// <summary>
        /// Fills the entity's properties from the domain's available columns and marks each as
        /// "System" level before the entity is added. It then promotes the entity to a business
        /// entity, and that one to a business controller; the second promotion runs only if the
        /// first succeeds.
        /// </summary>
        private async Task CreateAndPromoteBaseEntity(PelvevanSolution solution, BaseEntityEditModel be) {

            be.Properties = new Properties();
            be.Properties.Property = new System.Collections.ObjectModel.ObservableCollection<Property>();
            // Starts from an empty collection, so any properties set on the incoming model are
            // replaced.
            var availableProperties = await domainService.GetAvailablePropertyListAsync(solution, be);

            foreach (var property in availableProperties)
            {
                property.Level = "System";
                property.BaseEntity = be;
                be.Properties.Property.Add(property);
            }

            if(be.Domain != null && be.Domain.OleDB != null)
            {
                be._Domain = "OleDB";
            }

            // Checked after OleDB, so when both domains are set, "OData" wins.
            if (be.Domain != null && be.Domain.OData != null)
            {
                be._Domain = "OData";
            }

            be.Version = ConfigurationMaintenance.EntityVersion();
            var beES = baseEntityES.GetBaseEntityList(solution);

            beES.Add(be);
            editorService.ApplyChange(solution, be);
            toastService.ShowSuccess(be.Name + " BaseEntity Created!");


            var baseEntities = baseEntityES.GetBaseEntityList(solution);
            // Looks the entity up by name in the service's list, because promotion works on the
            // listed instance.
            var baseEntity = baseEntities.FirstOrDefault(x => x.Name == be.Name);
            var result = editorService.PromoteBaseToBusinessEntity(solution, baseEntity, be.Name, be.ControllerListName);
            if (result.Result == PelvevanActionsResults.SUCCESS)
            {
                toastService.ShowSuccess(be.Name + " Promoted to BusinessEntity!");

                var businessEntities = businessEntityES.GetList(solution);
                var businessEntity = businessEntities.FirstOrDefault(x => x.Name == be.Name);
                // Requires the promoted business entity to be found by name, since its Name is
                // read without a null check.
                var controllerResult = editorService.PromoteBusinessEntityToBusinessController(solution, businessEntity, businessEntity.Name);

                if (controllerResult.Result == PelvevanActionsResults.SUCCESS)
                {
                    toastService.ShowSuccess("BusinessController " + be.ControllerName + " is created in cache!");

                }

            }
        }
        /// <summary>
        /// Has no awaited work, so it runs synchronously and the returned task is already complete.
        /// </summary>
        private async Task LogProgress(string log)
        {
            ProgressCount++;

            // The count is incremented before the callback, so the first message arrives with
            // count 1.
            OnProgress.Invoke(ProgressTotal, ProgressCount, log);

        }
        public async Task CleanUpTestUsers(string keyWord, string connectionString)
        {
            // Doubling single quotes keeps the keyword inside the SQL string literals. For
            // example, "O'Neil" becomes "O''Neil".
            var safeKeyWord = keyWord?.Replace("'", "''");
            // Deletes access controllers and the solution whose names equal the keyword exactly,
            // and users whose user name contains it anywhere.
            var query = $@"delete FROM PelvevanAccessControllers WHERE Solution = '{safeKeyWord}'
                        DELETE FROM PelvevanSolutions where SolutionName = '{safeKeyWord}'
                        delete FROM PelvevanUsers WHERE UserName LIKE '%{safeKeyWord}%'"; 

            SqlBuilder.RunSql(query, connectionString);
        }

        public async Task DropDatabase(string databaseName, string connectionString)
        {
            // Doubles any closing bracket so the name stays inside one bracketed identifier. For
            // example, "a]b" becomes "[a]]b]".
            var query = "DROP DATABASE [" + databaseName?.Replace("]", "]]") + "]";
            SqlBuilder.RunSql(query, connectionString);
        }

        /// <summary>
        /// Removes the first solution entry with this exact name. The file is saved and the
        /// application restarted even when no entry matched.
        /// </summary>
        public async Task CleanUpSolution(string solutionName)
        {
            var pelvevanApplication = editorService.GetPelvevanApplication();
            var solution = pelvevanApplication.Solutions.Solution.FirstOrDefault(x => x.Name == solutionName);
            if(solution != null)
            {
                pelvevanApplication.Solutions.Solution.Remove(solution);
            }
          await SaveApplication(pelvevanApplication);





        }

        private void CreateAndConfigureDatabase(PelvevanSolutionDomainOleDB identifier)
        {
            var databaseName = "";
            var serverConString = "";
            using (var connection = new OleDbConnection(identifier.ConnectionString))
            {

                try
                {
                    databaseName = connection.Database;
                    // Same catalog stripping as in CreateNewSolution: "Initial Catalog=<name>;" is
                    // removed to target the server rather than the database.
                    serverConString = identifier.ConnectionString.Replace("Initial Catalog=" + databaseName +";", "");

                }
                catch (Exception ex)
                {

                    Console.WriteLine(ex.Message);
                }
            }
            var databaseCreated = oledbService.CreateDatabase(databaseName, serverConString);


            // Table names come from nsim.SystemTables and are placed directly into the SQL text;
            // IF OBJECT_ID ... IS NULL makes the create a no-op when the table exists. The [User]
            // identity starts at 10000, which is the value InsertUser and GetSuperUserId look up.
            var userTableCreated = oledbService.CreateTableFromQuery($@"IF OBJECT_ID('dbo.{nsim.SystemTables["Users"]}', 'U') IS NULL
                                                                    CREATE TABLE dbo.{nsim.SystemTables["Users"]} (
                                                                      UserId uniqueidentifier NOT NULL CONSTRAINT DF_{nsim.SystemTables["Users"]}_UserId DEFAULT (newid()),
                                                                      [User] int IDENTITY (10000, 1),
                                                                      Gender nchar(10),
                                                                      JobTitle nvarchar(50) NULL,
                                                                      Initials nvarchar(50) NULL,
                                                                      FirstName nvarchar(50) NULL,
                                                                      LastName nvarchar(50) NOT NULL,
                                                                      Phone nvarchar(50) NULL,
                                                                      Mobile nvarchar(50) NULL,
                                                                      Email nvarchar(100) NULL,
                                                                      ProfilePicture nvarchar(200) NULL,
                                                                      ProfilePictureData varbinary(max) NULL,
                                                                      ProfilePictureThumbnail varbinary(max) NULL,
                                                                      Active tinyint NOT NULL,
                                                                      Notes ntext NULL,
                                                                      PelvevanUserID uniqueidentifier NULL,
                                                                      PortalAccess tinyint NULL,
                                                                      Created datetime NULL,
                                                                      CreatedBy uniqueidentifier NULL,
                                                                      Modified datetime NULL,
                                                                      ModifiedBy uniqueidentifier NULL,
                                                                      CONSTRAINT PK_{nsim.SystemTables["Users"]}_UserId PRIMARY KEY CLUSTERED (UserId)
                                                                    )                                                                   
                                                                    ", identifier.ConnectionString);


            // Roles get a GUID key with a NEWID() default plus an integer identity starting at
            // 10000, following the same pattern as the user table.
            var roleTableCreated = oledbService.CreateTableFromQuery($@"IF OBJECT_ID('dbo.{nsim.SystemTables["Roles"]}', 'U') IS NULL
                                                                                CREATE TABLE dbo.{nsim.SystemTables["Roles"]} (
                                                                                  RoleId uniqueidentifier NOT NULL CONSTRAINT DF_{nsim.SystemTables["Roles"]}_RoleID DEFAULT (newid()),
                                                                                  Role int IDENTITY (10000, 1),
                                                                                  RoleName varchar(50) NOT NULL,
                                                                                  RoleDescription varchar(max) NULL,
                                                                                  CONSTRAINT PK_{nsim.SystemTables["Roles"]}_RoleId PRIMARY KEY CLUSTERED (RoleId)
                                                                                )
                                                                                ", identifier.ConnectionString);

            // Link table between users and roles, keyed by its own GUID. It has no foreign key
            // constraints, so the user and role IDs are not enforced here.
            var userRolesTableCreated = oledbService.CreateTableFromQuery($@"IF OBJECT_ID('dbo.{nsim.SystemTables["UserRoles"]}', 'U') IS NULL
                                                                        CREATE TABLE dbo.{nsim.SystemTables["UserRoles"]} (
                                                                          UserRoleId uniqueidentifier NOT NULL CONSTRAINT DF__{nsim.SystemTables["UserRoles"]}__UserRoleId__1E7A7156 DEFAULT (newid()),
                                                                          UserId uniqueidentifier NOT NULL,
                                                                          RoleId uniqueidentifier NOT NULL,
                                                                          CONSTRAINT PK_{nsim.SystemTables["UserRoles"]}_UserRoleId PRIMARY KEY CLUSTERED (UserRoleId)
                                                                        )", identifier.ConnectionString);





        }
        /// <summary>
        /// Routes an imported model by its runtime type, and the first matching case wins. Editor
        /// models are added to the solution's lists and applied through the editor service.
        /// Actions, cards, grid layouts and stylings go into
        /// nsim.SelectedPackage.SolutionConfigurations, which CreateNewSolution saves later.
        /// Variables and directories are added straight to the solution configuration.
        /// </summary>
        private void ImportModel(IBaseEditModel model, PelvevanSolution solution, PelvevanDependencyEditModel dependency)
        {
            switch (model)
            {
                case BusinessControllerEditModel x:
                    var bcEdit = pelvevanControlerEditService.GetControllersList(solution);
                    // Skips any model whose name is already in the list, so importing a dependency
                    // shared by several packages adds it only once.
                    if (!bcEdit.Any(c => c.Name == x.Name))
                    {

                        bcEdit.Add(x);
                        editorService.ApplyChange(solution, x);
                    }
                    break;

                case PelvevanBusinessEntityEditModel x:
                    var businessEntities = pelvevanBusinessEntityES.GetList(solution);
                    if (!businessEntities.Any(c => c.Name == x.Name))
                    {

                        businessEntities.Add(x);
                        editorService.ApplyChange(solution, x);
                    }
                    break;

                case BusinessEntityEditModel x:
                    var businessEntities2 = businessEntityES.GetList(solution);
                    if (!businessEntities2.Any(c => c.Name == x.Name))
                    {

                        businessEntities2.Add(x);
                        editorService.ApplyChange(solution, x);
                    }
                    break;

                case BaseEntityEditModel x:
                    var baseEntities = baseEntityES.GetBaseEntityList(solution);
                    if (!baseEntities.Any(c => c.Name == x.Name))
                    {

                        baseEntities.Add(x);
                        editorService.ApplyChange(solution, x);
                    }
                    break;

                case LookUpEditModel x:
                    var lookups = lookupES.GetLookups(solution);
                    if (!lookups.Any(c => c.Name == x.Name))
                    {

                        lookups.Add(x);
                        editorService.ApplyChange(solution, x);
                    }
                    break;

                case BusinessEntityListEditModel x:
                    var listEntities = businessEntityListES.GetList(solution);
                    if (!listEntities.Any(c => c.Name == x.Name))
                    {

                        listEntities.Add(x);
                        editorService.ApplyChange(solution, x);
                    }
                    break;

                case IAction x:

                    // Collections in the package configuration are created on first use; actions
                    // are kept unique by ActionId.
                    nsim.SelectedPackage.SolutionConfigurations.Actions ??= new();
                    if (!nsim.SelectedPackage.SolutionConfigurations.Actions.Any(action => action.ActionId == x.ActionId))
                    {
                        nsim.SelectedPackage.SolutionConfigurations.Actions.Add(x);
                    }
                    break;

                case BeCard x:
                    nsim.SelectedPackage.SolutionConfigurations.BusinessEntityCards ??= new();
                    if (!nsim.SelectedPackage.SolutionConfigurations.BusinessEntityCards.Any(card => card.Id == x.Id))
                    {
                        nsim.SelectedPackage.SolutionConfigurations.BusinessEntityCards.Add(x);
                    }
                    break;

                case GridLayoutModel x:
                    // The dependency's Description decides where a grid layout goes:
                    // "DashboardLayout" sends it to user dashboard layouts, and any other value to
                    // business entity grid layouts. Both are kept unique by Id.
                    if(dependency.Description != "DashboardLayout") { 
                    nsim.SelectedPackage.SolutionConfigurations.BusinessEntityGridLayouts ??= new();
                    if (!nsim.SelectedPackage.SolutionConfigurations.BusinessEntityGridLayouts.Any(gridLayout => gridLayout.Id == x.Id))
                    {
                        nsim.SelectedPackage.SolutionConfigurations.BusinessEntityGridLayouts.Add(x);
                    }
                    } else
                        {
                        nsim.SelectedPackage.SolutionConfigurations.UserDashboardLayouts ??= new();
                        if (!nsim.SelectedPackage.SolutionConfigurations.UserDashboardLayouts.Any(gridLayout => gridLayout.Id == x.Id))
                        {
                            nsim.SelectedPackage.SolutionConfigurations.UserDashboardLayouts.Add(x);
                        }
                    }
                    break;

                case CustomStylingModel x:

                    // An existing styling's Id is compared with the incoming Name. This collection
                    // is not created here, so it must already exist.
                    if (!nsim.SelectedPackage.SolutionConfigurations.CustomStylings.Any(custom => custom.Id == x.Name))
                    {
                        nsim.SelectedPackage.SolutionConfigurations.CustomStylings.Add(x);
                    }
                    break;

                case SolutionVariable x:
                    solution.Configuration.EnvironmentVariables ??= new();
                    // Creates the EnvironmentVariables object if missing, then adds the variable
                    // unless an existing Id equals its Name.
                    if (!solution.Configuration.EnvironmentVariables.Variables.Any(c => c.Id == x.Name))
                    {
                        solution.Configuration.EnvironmentVariables.Variables.Add(x);
                    }
                    break;

                case SolutionDirectory x:
                    // DirectoryManagement and its Directories must already exist. A directory is
                    // added unless an existing Id equals its DirectoryName.
                    if (!solution.Configuration.DirectoryManagement.Directories.Any(c => c.Id == x.DirectoryName))
                    {
                        solution.Configuration.DirectoryManagement.Directories.Add(x);
                    }
                    break;
                // Any other model type is ignored without an error.
                default:
                    // Handle unknown types or take no action
                    break;
            }
        }

    }
}
