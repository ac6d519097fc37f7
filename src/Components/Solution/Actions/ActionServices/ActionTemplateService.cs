/*
 * Reads template files from a "Templates" folder under an application path and pulls placeholder
 * names out of them. It also packs actions into a zip of JSON files and reads them back, and
 * reports where a method action is referenced across controllers, menus, business entities,
 * dashboards and other actions. The template-folder methods all start with GetApplicationPath,
 * which resolves the base folder and creates "Templates" when it is absent. Export and import are
 * a pair: ConvertToJsonListData writes one entry per action, ExtractJsonFiles reads the .json
 * entries back as strings, and ConvertJsonFilesToAction deserializes them through a binder that
 * restricts types. The usage queries match a reference's MethodId against action.ActionId.
 */
#region

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using Pelvevan.Application;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.PelvevanMenus;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;

using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;

#endregion

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices
{

	public class ActionTemplateService : IActionTemplateService
	{

		/// <summary>
		/// Supplies the solution configuration, which holds the action list and the dashboard
		/// layouts read by the lookup methods.
		/// </summary>
		private readonly ISolutionService solutionService;
		/// <summary>
		/// Loads a business entity by name when listing the properties of a returned entity.
		/// </summary>
		private readonly IBusinessEntityEditService bSEEditService;

		public ActionTemplateService(ISolutionService solutionService, IBusinessEntityEditService BSEEditService)
		{
			this.solutionService = solutionService;
			bSEEditService = BSEEditService;
		}

		/// <summary>
		/// Returns only the file names, without paths or subfolders, found directly in
		/// Templates/tempType. The folder is created first, so a new template type yields an empty
		/// list instead of an exception.
		/// </summary>
		public List<string> GetAllFilesName(string appPath, string tempType)
		{
			appPath = GetApplicationPath(appPath);

			string pagesPath = Path.Combine(appPath, tempType);

			if (!Directory.Exists(pagesPath))
			{
				Directory.CreateDirectory(pagesPath);
			}

			DirectoryInfo pagesDirectory = new(pagesPath);
			FileInfo[] files = pagesDirectory.GetFiles();

			List<string> fileNames = [];

			foreach (var file in files)
			{
				fileNames.Add(file.Name);
			}

			return fileNames;
		}

		/// <summary>
		/// The folder is not created here, so a missing tempType folder makes Directory.GetFiles
		/// throw. The file is the first full path that contains selectedFile as a substring, so
		/// "a.json" would also match ".../data.json". First throws when nothing matches.
		/// </summary>
		public List<string> GetTemplateParameters(string appPath, string tempType, string selectedFile)
		{
			appPath = GetApplicationPath(appPath);

			List<string> parameters = [];

			string pagesPath = Path.Combine(appPath, tempType);

			string[] files = Directory.GetFiles(pagesPath);

			string file = files.First(p => p.Contains(selectedFile));

			string fileContent = File.ReadAllText(file);

			string[] splitedSelectedFile = selectedFile.Split('.');

			// The extension is the text after the last dot, compared case-insensitively. The
			// branch for "xls" and any unknown extension return the empty list.
			if (splitedSelectedFile[splitedSelectedFile.Length - 1].ToLower() == "cshtml")
			{
				parameters = GetCshtmlFileParameters(fileContent);
			}
			else if (splitedSelectedFile[splitedSelectedFile.Length - 1].ToLower() == "json")
			{
				parameters = GetJsonFileParameters(fileContent);
			}
			else if (splitedSelectedFile[splitedSelectedFile.Length - 1].ToLower() == "xml")
			{
				parameters = GetXmlFileParameters(fileContent);
			}
			else if (splitedSelectedFile[splitedSelectedFile.Length - 1].ToLower() == "xls")
			{
			}

			return parameters;
		}

		/// <summary>
		/// The first regex finds only double-quoted indexers such as ViewBag["Title"] or
		/// ViewData["Id"]. Property forms like ViewBag.Title and single-quoted keys are not found.
		/// The second regex keeps the text between [" and "], and Distinct collapses keys used more
		/// than once.
		/// </summary>
		public List<string> GetCshtmlFileParameters(string fileContent)
		{
			List<string> parameters = [];

			Regex regex = new(@"(ViewBag\[""[^""]*""\])|(ViewData\[""[^""]*""\])");
			MatchCollection matchCollection = regex.Matches(fileContent);

			string pattern = @"(?<=\[\"")(.*?)(?=\""\])";
			Regex regexBetweenPattern = new(pattern);

			foreach (var item in matchCollection)
			{

				// For ViewData["Title"] the lookbehind and lookahead leave just "Title".
				var matchResult = regexBetweenPattern.Match(item.ToString());

				parameters.Add(matchResult.ToString());
			}

			return parameters.Distinct().ToList();
		}

		/// <summary>
		/// Placeholders are written as $$Name$$. The lazy match makes "$$A$$ and $$B$$" give two
		/// matches, A and B, rather than one long match. Replace strips every $ character,
		/// including any inside the name.
		/// </summary>
		public List<string> GetJsonFileParameters(string fileContent)
		{
			List<string> parameters = [];

			Regex regex = new(pattern: @"\$\$(.*?)\$\$");
			MatchCollection matchCollection = regex.Matches(fileContent);

			foreach (var item in matchCollection)
			{
				parameters.Add(item.ToString().Replace("$", ""));
			}

			return parameters.Distinct().ToList();
		}

		/// <summary>
		/// Uses the same $$Name$$ rule as the JSON templates.
		/// </summary>
		public List<string> GetXmlFileParameters(string fileContent)
		{
			List<string> parameters = [];

			Regex regex = new(pattern: @"\$\$(.*?)\$\$");
			MatchCollection matchCollection = regex.Matches(fileContent);

			foreach (var item in matchCollection)
			{
				parameters.Add(item.ToString().Replace("$", ""));
			}

			return parameters.Distinct().ToList();
		}

		/// <summary>
		/// Creating the "Templates" folder is a side effect of every call, so even read-only
		/// listings can create a directory.
		/// </summary>
		public string GetApplicationPath(string appPath)
		{

			if (!Directory.Exists(appPath))
			{
				// When the given path does not exist, the debug output segment is swapped for
				// "\xml". For example, "C:\app\bin\Debug\net8.0\xml\" becomes "C:\app\xml".
				appPath = appPath.Replace(@"\bin\Debug\net8.0\xml\", @"\xml");
			}

			if (!Directory.Exists(Path.Combine(appPath, "Templates")))
			{
				Directory.CreateDirectory(Path.Combine(appPath, "Templates"));
			}

			appPath = Path.Combine(appPath, "Templates");

			return appPath;
		}

		/// <summary>
		/// Concatenates matches from the cascaded, index and plain incoming lists, in that order. A
		/// meta that appears in more than one list is returned once for each list. The two methods
		/// that follow work the same way.
		/// </summary>
		public List<ActionVariableMeta> GetIncomingVariableMetasByType(IAction action, ActionVariableTypes type)
		{
			List<ActionVariableMeta> actionVariableMetas = [.. action.IncomingCascadedVariablesMeta.Where(meta => meta.Type == type),
                                                    .. action.IncomingIndexVariablesMeta.Where(indexmeta => indexmeta.Type == type),
                                                    .. action.IncomingVariableMeta.Where(m => m.Type == type)];

			return actionVariableMetas;
		}

		/// <summary>
		/// Compares names with ordinal, case-sensitive string equality.
		/// </summary>
		public List<ActionVariableMeta> GetIncomingVariableMetasByName(IAction action, string name)
		{
			List<ActionVariableMeta> actionVariableMetas = [.. action.IncomingCascadedVariablesMeta.Where(meta => meta.Name == name),
                                                    .. action.IncomingIndexVariablesMeta.Where(indexmeta => indexmeta.Name == name),
                                                    .. action.IncomingVariableMeta.Where(m => m.Name == name)];

			return actionVariableMetas;
		}

		/// <summary>
		/// Compares sources with ordinal string equality, so a null source only matches metas whose
		/// Source is null.
		/// </summary>
		public List<ActionVariableMeta> GetIncomingVariableMetasBySource(IAction action, string source)
		{
			List<ActionVariableMeta> actionVariableMetas = [.. action.IncomingCascadedVariablesMeta.Where(meta => meta.Source == source),
                                                    .. action.IncomingIndexVariablesMeta.Where(indexmeta => indexmeta.Source == source),
                                                    .. action.IncomingVariableMeta.Where(m => m.Source == source)];

			return actionVariableMetas;
		}

		/// <summary>
		/// Returns the names of the immediate subfolders of Templates, which are the values that
		/// GetAllFilesName and GetTemplateParameters accept as tempType.
		/// </summary>
		public List<string> GetDirectories(string path)
		{
			path = GetApplicationPath(path);

			var dir = Directory.GetDirectories(path);

			List<string> dirs = new();

			foreach (var item in dir)
			{
				dirs.Add(new DirectoryInfo(item).Name);
			}

			return dirs;
		}

		/// <summary>
		/// Follows the chain of Action links and appends every ReturnAction it reaches to the
		/// caller's list. The list is never cleared, so passing a non-empty list accumulates
		/// results. A branch stops at its first ReturnAction.
		/// </summary>
		public void FindReturnActions(ref List<ReturnAction> returnActions, IAction action)
		{
			if (action == null)
			{
				return;
			}

			// Checked before the ReturnAction test, so a double-exit action explores both exits,
			// Action and then SecondAction, and nothing else.
			if (action is IDoubleExitAction multiExitAction)
			{
				FindReturnActions(ref returnActions, multiExitAction.Action);
				FindReturnActions(ref returnActions, multiExitAction.SecondAction);
				return;
			}

			if (action is ReturnAction returnAction)
			{
				returnActions.Add(returnAction);
			}
			else
			{
				FindReturnActions(ref returnActions, action.Action);
			}
		}

		/// <summary>
		/// Each action is serialized as IAction with TypeNameHandling.Auto, which writes a $type
		/// wherever the runtime type differs from the declared one. This lets the import rebuild
		/// the derived action types. Properties are camelCased and nulls are omitted. The entry
		/// name is the action's Name plus ".json".
		/// </summary>
		public async Task<byte[]> ConvertToJsonListData(List<IAction> actions)
		{
			var jsonSettings = new JsonSerializerSettings
			{
				TypeNameHandling = TypeNameHandling.Auto,
				Formatting = Newtonsoft.Json.Formatting.Indented,
				ContractResolver = new CamelCasePropertyNamesContractResolver(),
				NullValueHandling = NullValueHandling.Ignore
			};

			using var ms = new MemoryStream();

			// The archive must be disposed before ms is read, because the zip's central directory
			// is written on dispose. leaveOpen keeps ms usable after that.
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, leaveOpen: true))
			{
				foreach (var item in actions)
				{
					var json = JsonConvert.SerializeObject(item, typeof(IAction), jsonSettings);

					var entry = zip.CreateEntry($"{item.Name}.json", CompressionLevel.Fastest);
					using var entryStream = entry.Open();
					using var writer = new StreamWriter(entryStream, Encoding.UTF8);
					writer.Write(json);
				}
			}

			ms.Position = 0;

			Console.WriteLine("ZIP size in memory: " + ms.Length);

			return ms.ToArray();

		}

		/// <summary>
		/// extractPath is the path of a zip file, not a folder. Every entry ending in ".json",
		/// matched case-insensitively, is read whole into a string in archive order, and other
		/// entries are ignored.
		/// </summary>
		public List<string> ExtractJsonFiles(string extractPath)
		{
			var jsonFiles = new List<string>();

			using (var archive = ZipFile.OpenRead(extractPath))
			{
				foreach (var entry in archive.Entries)
				{
					if (entry.FullName.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
					{
						using var reader = new StreamReader(entry.Open());

						var content = reader.ReadToEnd();

						jsonFiles.Add(content);
					}
				}
			}

			return jsonFiles;
		}

		public List<IAction> ConvertJsonFilesToAction(List<string> jsonFiles)
		{
			var returnList = new List<IAction>();

			foreach (var json in jsonFiles)
			{
				try
				{

					// The settings mirror the export settings so that camelCased names and $type
					// values round-trip, and the binder limits which types a $type may name.
					var jsonSettings = new JsonSerializerSettings
					{
						TypeNameHandling = TypeNameHandling.Auto,
						SerializationBinder = new ActionTypeBinder(),
						Formatting = Newtonsoft.Json.Formatting.Indented,
						ContractResolver = new CamelCasePropertyNamesContractResolver(),
						NullValueHandling = NullValueHandling.Ignore
					};
					var action = JsonConvert.DeserializeObject<IAction>(json, jsonSettings);

					returnList.Add(action);
				}
				catch (System.Exception ex)
				{
					// The exception is logged and then rethrown, so one bad file aborts the whole
					// import and no partial list is returned.
					Console.WriteLine(ex.Message);
					throw;
				}
			}

			return returnList;
		}

		/// <summary>
		/// Builds a map from controller name to the Ids of its subcontrollers whose visibility
		/// method is this action. Controllers without a match are removed afterwards. A null list
		/// gives an empty map. Two controllers with the same Name make Add throw ArgumentException.
		/// </summary>
		public Dictionary<string, List<string>> MethodActionUsedInSubcontrollers(IAction action, List<BusinessControllerEditModel> sbcList)
		{
			Dictionary<string, List<string>> controllerDictionary = new ();

			if (sbcList != null)
			{
				foreach (var controller in sbcList)
				{
					controllerDictionary.Add(controller.Name, new List<string>());

					foreach (var subController in controller.SubControllers)
					{
						if (subController.VisibilityMethodAction != null && subController.VisibilityMethodAction.MethodId == action.ActionId)
						{
							controllerDictionary[controller.Name].Add(subController.Id);
						}

					}

					if (controllerDictionary[controller.Name] == null || controllerDictionary[controller.Name].Count == 0)
					{
						controllerDictionary.Remove(controller.Name);
					}
				}
			}


			return controllerDictionary;
		}

		/// <summary>
		/// A menu's name is added once when its own visibility method, or any item's enable or
		/// visibility method, refers to the action. A null menu set gives an empty list.
		/// </summary>
		public List<string> MethodActionUsedInDynamicMenu(IAction action, PelvevanDynamicMenus sdm)
		{
			List<string> sdmNameList = new ();
			
			if (sdm != null)
			{

				foreach (var sdmMenu in sdm.Menus)
				{

					if ((sdmMenu.VisibilityMethodAction != null && sdmMenu.VisibilityMethodAction.MethodId == action.ActionId) 
						|| sdmMenu.Items.Any(x => x.EnableMethodAction != null && x.EnableMethodAction.MethodId == action.ActionId)
						|| sdmMenu.Items.Any(x => x.VisibilityMethodAction != null && x.VisibilityMethodAction.MethodId == action.ActionId))
					{
						sdmNameList.Add(sdmMenu.Name);
					}

				}
			}

			return sdmNameList;
		}

		/// <summary>
		/// Maps each entity name to reference paths such as "Properties/Price/Input" or
		/// "Security/Create". Each matching method on a property, or on the entity's security
		/// settings, adds one path. Duplicate entity names make Add throw ArgumentException.
		/// </summary>
		public Dictionary<string, List<string>> MethodActionUsedInBusinessProperty(IAction action, List<BusinessEntityEditModel> bseList)
		{
			Dictionary<string, List<string>> busniessDictionary = new ();

			if (bseList != null)
			{
				foreach (var bse in bseList)
				{
					busniessDictionary.Add(bse.Name, new List<string>());

					foreach (var basEntity in bse.BaseEntity)
					{
						foreach (var property in basEntity.Property)
						{
							if (property.HideFromUiMethod != null && property.HideFromUiMethod.MethodId == action.ActionId)
							{
								busniessDictionary[bse.Name].Add($"Properties/{property.BaseEntityPropertyName}/Attribute");
							}

							if (property.Label.AlwaysShowHeaderMethod != null && property.Label.AlwaysShowHeaderMethod.MethodId == action.ActionId)
							{
								busniessDictionary[bse.Name].Add($"Properties/{property.BaseEntityPropertyName}/Label");
							}

							if (property.Input.ReadOnlyMethod != null && property.Input.ReadOnlyMethod.MethodId == action.ActionId)
							{
								busniessDictionary[bse.Name].Add($"Properties/{property.BaseEntityPropertyName}/Input");
							}

							if (property.List.ListColumnFieldMethod != null && property.List.ListColumnFieldMethod.MethodId == action.ActionId)
							{
								busniessDictionary[bse.Name].Add($"Properties/{property.BaseEntityPropertyName}/List");
							}

							if (property.Search.SearchFieldMethod != null && property.Search.SearchFieldMethod.MethodId == action.ActionId)
							{
								busniessDictionary[bse.Name].Add($"Properties/{property.BaseEntityPropertyName}/Search");
							}

							if (property.Validators.RequiredFieldMethod != null && property.Validators.RequiredFieldMethod.MethodId == action.ActionId)
							{
								busniessDictionary[bse.Name].Add($"Properties/{property.BaseEntityPropertyName}/Validator");
							}

							if (property.Source.IdentifierMethod != null && property.Source.IdentifierMethod.MethodId == action.ActionId)
							{
								busniessDictionary[bse.Name].Add($"Properties/{property.BaseEntityPropertyName}/Source");
							}

							if (property.Source.DefaultValueMethod != null && property.Source.DefaultValueMethod.MethodId == action.ActionId)
							{
								busniessDictionary[bse.Name].Add($"Properties/{property.BaseEntityPropertyName}/Source");
							}

							if (property.Source.IdentifierMethod != null && property.Source.IdentifierMethod.MethodId == action.ActionId)
							{
								busniessDictionary[bse.Name].Add($"Properties/{property.BaseEntityPropertyName}/Source");
							}
						}

					}


					if (bse.Security.CreateMethod != null && bse.Security.CreateMethod.MethodId == action.ActionId)
					{
						busniessDictionary[bse.Name].Add($"Security/Create");
					}

					if (bse.Security.RetrieveMethod != null && bse.Security.RetrieveMethod.MethodId == action.ActionId)
					{
						busniessDictionary[bse.Name].Add($"Security/Retrieve");
					}

					if (bse.Security.UpdateMethod != null && bse.Security.UpdateMethod.MethodId == action.ActionId)
					{
						busniessDictionary[bse.Name].Add($"Security/Update");
					}

					if (bse.Security.DeleteMethod != null && bse.Security.DeleteMethod.MethodId == action.ActionId)
					{
						busniessDictionary[bse.Name].Add($"Security/Delete");
					}

					// An entity whose list ended up empty is dropped, so the result holds only
					// entities with at least one reference.
					if ((bse.Security.CreateMethod != null && busniessDictionary[bse.Name] == null) ||
						busniessDictionary[bse.Name].Count == 0)
					{
						busniessDictionary.Remove(bse.Name);
					}
				}

			}

			return busniessDictionary;
		}

		/// <summary>
		/// Each action in actionList is returned at most once, when any MethodCallerAction inside
		/// it targets this action's ActionId.
		/// </summary>
		public List<IAction> MethodActionUsedInActions(IAction action, List<IAction> actionList)
		{
			List<IAction> usedInActionList = new ();

			foreach (var item in actionList)
			{
				var methodActions = item.GetChildrenOfType<MethodCallerAction>();

				if (methodActions.Any(caller => caller.MethodId == action.ActionId))
				{
					usedInActionList.Add(item);
				}
			}
			return usedInActionList;
		}

		/// <summary>
		/// Looks up the source action of the variable by SourceActionId, takes the first return
		/// parameter of type BusinessEntity from its first ReturnAction, loads that entity, and
		/// flattens the property names of all its base entities. A missing action, return or entity
		/// parameter leaves the list empty through the null-conditional chain.
		/// </summary>
		public List<string> GetSourceActionBusinessEntityProperties(PelvevanSolution solution, ActionVariableMeta targetMethodVariable)
		{
			var bsePropertyNames = new List<string>();

			var bse = new BusinessEntityEditModel();

			var actionMetas = solutionService.GetSolutionConfigurations(solution).Actions.ToList();

			var sourceAction = actionMetas.FirstOrDefault(x => x.ActionId == targetMethodVariable.SourceActionId);

			var returnActions = sourceAction?.GetChildrenOfType<ReturnAction>().ToList();

			var returnedBse = returnActions?.FirstOrDefault()?.ReturnParameters.FirstOrDefault(a => a.Type == ActionVariableTypes.BusinessEntity);

			if (returnedBse != null)
			{
				bse = bSEEditService.Get(solution, returnedBse.BusinessEntityName);

				foreach(var bseModel in bse.BaseEntity)
				{
					foreach(var bseProeprty in bseModel.Property)
					{
						bsePropertyNames.Add(bseProeprty.BaseEntityPropertyName);
					}
				}
			}

			return bsePropertyNames;
		}

		/// <summary>
		/// The null filter runs first so the second Where can read MethodId without a null check.
		/// </summary>
		public List<GridLayoutModel> MethodActionUsedInDashboards(PelvevanSolution solution, IAction action)
		{
			var solutionConfig = solutionService.GetSolutionConfigurations(solution);

			var gridLayoutModels = solutionConfig.UserDashboardLayouts.Where(gridLayout => gridLayout.VisibleMethodAction != null)
				.Where(x => x.VisibleMethodAction.MethodId == action.ActionId).ToList();

			return gridLayoutModels;
		}

		/// <summary>
		/// Scans the top-level actions in configuration order and returns the first whose child
		/// actions include actionId, or null when none does.
		/// </summary>
		public IAction? GetParentMainAction(PelvevanSolution solution, string actionId)
		{
			var solutionConfig = solutionService.GetSolutionConfigurations(solution);
			var actions = solutionConfig.Actions;

			foreach (var activityAction in actions)
			{
				var childAction = activityAction.GetAllChildActions().FirstOrDefault(x => x.ActionId == actionId);

				if (childAction != null)
				{
					return activityAction;
				}
			}

			return null;
		}

		/// <summary>
		/// Collects the method actions this action depends on, directly and transitively. These are
		/// the callers among its children plus, for a UserAction, its visibility and enable
		/// methods, each resolved by MethodId in actionList. An action is added before the
		/// recursion into it, so the list doubles as a visited set and stops repeats and cycles.
		/// For example, if A calls M1, and M1 calls M2 and M1, the result is [M1, M2]. Callers with
		/// no matching action are skipped.
		/// </summary>
		public void GetUsedInMethodActions(IAction action, List<IAction> actionList, ref List<IAction> usedMethodActionList)
		{
			var callerList = action.GetChildrenOfType<MethodCallerAction>().ToList();

			if (action is UserAction ua)
			{
				if (ua.VisibilityMethod != null)
				{
					callerList.Add(ua.VisibilityMethod);
				}

				if (ua.EnableMethod != null)
				{
					callerList.Add(ua.EnableMethod);
				}
			}

			if (callerList != null)
			{
				foreach (var caller in callerList)
				{
					var methodAction = actionList.FirstOrDefault(a => a.ActionId == caller.MethodId);

					if (methodAction != null)
					{
						if (!usedMethodActionList.Any(a => a.ActionId == methodAction.ActionId))
						{
							usedMethodActionList.Add(methodAction);

							GetUsedInMethodActions(methodAction, actionList, ref usedMethodActionList);
						}
					}
				}
			}

		}

		/// <summary>
		/// Resolves a $type name with the default binder, then rejects any type that is not allowed
		/// by throwing JsonSerializationException. ConvertJsonFilesToAction rethrows that exception
		/// to its caller.
		/// </summary>
		private sealed class ActionTypeBinder : DefaultSerializationBinder
		{
			public override Type BindToType(string? assemblyName, string typeName)
			{
				var type = base.BindToType(assemblyName, typeName);

				if (!IsAllowed(type))
				{
					throw new JsonSerializationException($"Type '{typeName}' is not allowed.");
				}

				return type;
			}

			/// <summary>
			/// Allows arrays and System.Collections.Generic generics only when every element or
			/// type argument is allowed, checked recursively. Other types must come from IAction's
			/// assembly or implement IAction. For example, List of a model type passes, while a
			/// type from an unrelated assembly is rejected.
			/// </summary>
			private static bool IsAllowed(Type type)
			{
				if (type.IsArray)
				{
					return IsAllowed(type.GetElementType()!);
				}

				if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
				{
					return type.GetGenericArguments().All(IsAllowed);
				}

				return type.Assembly == typeof(IAction).Assembly || typeof(IAction).IsAssignableFrom(type);
			}
		}
	}
}
