/*
 * Builds the code-generation model (GController) for one business controller from the solution's
 * business entities, base entities and lookups, and keeps a list of these models that is saved as
 * JSON next to the application. Create fetches the entity lists through the edit services and
 * matches them by name. AddGBaseEntities, AddGProperty and PropCheck turn base-entity properties
 * into typed GProperty entries. ExtractLookups and AddGMethodParameter then derive repository
 * lookup methods from those properties. UpdateLookup edits an existing GController when a single
 * property's lookup changes. GControllerList is the shared state: LoadGControllerJson fills it for
 * a solution and SaveGControllerJson writes it back to the same file.
 */
using Blazored.Toast;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Configuration;
using Pelvevan.Core;
using Pelvevan.Models;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services.EditorServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Property = Pelvevan.Models.EditModel.Property;

namespace Pelvevan.Blazor.Editor.Services
{
    public class GeneratorModelFactory : IGeneratorModelFactory
    {
        /// <summary>
        /// ID of the solution whose file was last loaded. Together with an empty list, it decides
        /// whether LoadGControllerJson reads the disk again.
        /// </summary>
        private string solutionId;
        private readonly IBusinessEntityEditService beService;
        private readonly IBaseEntityEditService baseEES;
        private readonly ILookupEditService lookupES;
        /// <summary>
        /// Holds every GController model for the current solution. Load replaces it and Save
        /// serializes it whole.
        /// </summary>
        private GControllerList gControllerList;
        public GControllerList GControllerList { get { return gControllerList; } set { gControllerList = value; } }

        public GeneratorModelFactory(IBusinessEntityEditService beService, IBaseEntityEditService baseEES, ILookupEditService lookupES)
        {
            this.beService = beService;
            this.baseEES = baseEES;
            this.lookupES = lookupES;
        }
        private string GetSolutionPath(PelvevanSolution solution)
        {
            // Save and Load share this path, ApplicationPath\Xml\<configuration
            // name>.GeneratedCode.json. For example, a configuration named "Shop" maps to
            // Xml\Shop.GeneratedCode.json, so renaming the configuration points both methods at a
            // different file.
            return Path.Combine(PelvevanApplication.Instance.Configuration.ApplicationPath, @"Xml", solution.Configuration.Name + ".GeneratedCode.json");

        }
        public GController Create(PelvevanSolution Solution, BusinessControllerEditModel businessController)
        {
            // Both full lists are fetched from the services on every call. The lists are not
            // cached here.
            List<BusinessEntityEditModel> beModel = beService.GetList(Solution);
            List<BaseEntityEditModel> baseEntityList = baseEES.GetBaseEntityList(Solution);


            // The business entity is matched to the controller by an exact, case-sensitive name
            // comparison. With no match, the else branch returns a skeleton controller.
            var beItem = beModel.FirstOrDefault(x => x.Name == businessController.Name);

            if (beItem != null)
            {
                // This repeats the search above and yields the same entity as beItem. Its
                // BaseEntity collection fixes the order of the generated base entities.
                var entities = beModel.FirstOrDefault(x => x.Name == businessController.Name).BaseEntity;

                var foundEntities = new List<BaseEntityEditModel>();

                foreach (BaseEntity entity in entities)
                {
                    // A name with no matching base entity adds null here. AddGProperty then
                    // gives that entity no properties.
                    foundEntities.Add(baseEntityList.FirstOrDefault(x => x.Name == entity.Name));
                }

                // Each extended method becomes a private repository method that carries only a
                // name and no parameters. If the controller has none, the collection stays empty.
                GExtendedMethods extmethods = new GExtendedMethods();

                if (businessController.ExtendedMethods != null)
                {
                    if (businessController.ExtendedMethods.ExtendedMethod != null && businessController.ExtendedMethods.ExtendedMethod.Count > 0)
                    {

                        foreach (ExtendedMethod exmethod in businessController.ExtendedMethods.ExtendedMethod)
                        {
                            extmethods.ExtendedMethods.Add(new GExtendedMethod()
                            {
                                ControllerName = businessController.Name,
                                Method = new GRepositoryMethod()
                                {
                                    MethodName = exmethod.Name,
                                    Accessor = "private",
                                }
                            });
                        }
                    }
                }
                // The original business entity collection is passed along with the matches, so
                // every listed entity gets a GBaseEntity even when its match is null.
                GBaseEntities baseEntities = AddGBaseEntities(foundEntities, entities);

                // The last two usings are built from the solution name. For example, "Shop" adds
                // Shop.Data and Shop.Repository.
                return new GController
                {
                    Usings = new List<string>()
                    {
                        "Pelvevan.BusinessEntities",
                        "Pelvevan.Core",
                        "Pelvevan.Extensions",
                        "Pelvevan.Models",
                        "Pelvevan.Services",
                        "System.ComponentModel.DataAnnotations",
                        "System.Data",
                        Solution.Configuration.Name+".Data",
                        Solution.Configuration.Name+".Repository",

                    },
                    ControllerName = businessController.Name,
                    SolutionName = Solution.Configuration.Name,
                    Namespace = Solution.Configuration.Name ?? "",
                    Model = new GModel()
                    {

                        ControllerName = businessController.Name,
                        GBaseEntities = baseEntities,


                    },
                    Repository = new GRepository()
                    {
                        ControllerName = businessController.Name,
                        Lookups = ExtractLookups(Solution, baseEntities, businessController.Name),
                        ExtendedMethods = extmethods,
                    },

                };
            }
            else
            {
                // Fallback for a controller with no business entity of the same name: same usings,
                // no base entities, and a repository with no lookups or extended methods assigned.
                // UpdateLookup creates Lookups later if they are needed.
                return new GController
                {
                    Usings = new List<string>()
                    {
                        "Pelvevan.BusinessEntities",
                        "Pelvevan.Core",
                        "Pelvevan.Extensions",
                        "Pelvevan.Models",
                        "Pelvevan.Services",
                        "System.ComponentModel.DataAnnotations",
                        "System.Data",
                        Solution.Configuration.Name+".Data",
                        Solution.Configuration.Name+".Repository",

                    },
                    ControllerName = businessController.Name,
                    SolutionName = Solution.Configuration.Name,
                    Namespace = Solution.Configuration.Name ?? "",
                    Model = new GModel()
                    {

                        ControllerName = businessController.Name,
                        GBaseEntities = new GBaseEntities(),


                    },
                    Repository = new GRepository()
                    {
                        ControllerName = businessController.Name,
                    },

                };
            }
        }
        /// <summary>
        /// Produces one GBaseEntity per business entity, in the business entity's order. The x !=
        /// null test skips null entries that Create added for unmatched names. Main is true only
        /// when Behaviour is exactly "Main".
        /// </summary>
        public GBaseEntities AddGBaseEntities(List<BaseEntityEditModel> baseEntities, ICollection<BaseEntity> businessEntities)
        {
            GBaseEntities gBaseEntities = new GBaseEntities();

            foreach (var beItem in businessEntities)
            {
                gBaseEntities.BaseEntities.Add(new GBaseEntity
                {
                    Main = beItem.Behaviour == "Main" ? true : false,
                    Name = beItem.Name,
                    Properties = AddGProperty(baseEntities.FirstOrDefault(x => x != null && x.Name == beItem.Name), beItem)
                });
            }

            return gBaseEntities;
        }
        /// <summary>
        /// Maps every property of the matched base entity to a GProperty. IsNullable is always
        /// false here, and nullability comes instead from the type string PropCheck returns.
        /// </summary>
        private static GProperties AddGProperty(BaseEntityEditModel baseEntities, BaseEntity be)
        {
            GProperties properties = new GProperties();

            // The lookup in AddGBaseEntities can return null when no base entity with this name
            // was found. That entity then gets an empty property list.
            if (baseEntities == null)
            {
                return properties;
            }
            foreach (var item in baseEntities.Properties.Property)
            {
                // A LookupName is only taken from properties that have an Input whose ControlType
                // is not the empty string. All other properties get an empty LookupName, which
                // ExtractLookups ignores.
                if (item.Input != null)
                {
                    properties.Properties.Add(new GProperty()
                    {
                        Type = PropCheck(item),
                        IsNullable = false,
                        Name = item.BaseEntityPropertyName,
                        Required = item.Required,
                        KeyProperty = be.Behaviour == "Main" ? item.PrimaryKey : false,
                        LookupName = item.Input.ControlType != "" ? item.Input.LookupName : "",
                        BaseEntityName = be.Name
                    });
                }
                else
                {

                    properties.Properties.Add(new GProperty()
                    {
                        Type = PropCheck(item),
                        IsNullable = false,
                        Name = item.BaseEntityPropertyName,
                        Required = item.Required,
                        KeyProperty = be.Behaviour == "Main" ? item.PrimaryKey : false,
                        LookupName = "",
                        BaseEntityName = be.Name
                    });

                }
            }
            return properties;
        }
        /// <summary>
        /// Converts a stored data type name into a C# type string. TreatAsBoolean wins over
        /// DataType. Matching is case-sensitive, and unlisted names pass through unchanged. For
        /// example, "datetime" gives "DateTime?", "guid" gives "string", and "int" stays "int".
        /// </summary>
        private static string PropCheck(Property prop)
        {
            if (prop.TreatAsBoolean) return "bool";

            string datatype;

            switch (prop.DataType)
            {
                case "guid":
                    datatype = "string";
                    break;
                case "date":
                    datatype = "DateTime?";
                    break;
                case "datetime":
                    datatype = "DateTime?";
                    break;
                case "oledbimage":
                    datatype = "byte[]";
                    break;
                case "time":
                    datatype = "TimeSpan?";
                    break;
                default:
                    datatype = prop.DataType;
                    break;
            }
            return datatype;
        }
        /// <summary>
        /// Changes the given GLookups in place and returns the same instance. Every GLookup whose
        /// definition has an Append collection gets a method named Get&lt;LookupName&gt;Lookup with
        /// one parameter per append field. An empty collection gives a parameterless method. A null
        /// Append or an unknown lookup name leaves Method unset.
        /// </summary>
        public GLookups AddGMethodParameter(PelvevanSolution Solution, GLookups glookups)
        {
            // Lookup definitions are fetched once and searched by exact name for each GLookup.
            List<LookUpEditModel> lookups = lookupES.GetLookups(Solution);

            foreach (var lookup in glookups.Lookups)
            {
                var foundLookup = lookups.FirstOrDefault(x => x.Name == lookup.LookupName);
                if (foundLookup != null)
                {
                    // For example, lookup "Country" with a single append field RegionId gets
                    // GetCountryLookup with one RegionId parameter of that field's data type.
                    if (foundLookup.Domain.OleDB.QueryExtensions.Where.Append != null)
                    {
                        var parameters = new List<GMethodParameter>();
                        ObservableCollection<LookupAppend> lookupAppends = foundLookup.Domain.OleDB.QueryExtensions.Where.Append;


                        if (lookupAppends.Count > 0)
                        {
                            foreach (LookupAppend item in lookupAppends)
                            {
                                parameters.Add(new GMethodParameter()
                                {
                                    DataType = item.DataType,
                                    Name = item.FieldName
                                });

                            }
                        }
                        lookup.Method = new GRepositoryMethod("Get" + lookup.LookupName + "Lookup", parameters);
                    }
                }
            }

            return glookups;
        }
        /// <summary>
        /// Creates a separate GLookup for every property with a non-empty LookupName, each linking
        /// only that property. Two properties that use the same lookup give two entries, and the
        /// entries are not merged here.
        /// </summary>
        public GLookups ExtractLookups(PelvevanSolution Solution, GBaseEntities baseEntities, string controllerName)
        {
            GLookups glookups = new GLookups();

            foreach (var item in baseEntities.BaseEntities)
            {
                foreach (var item1 in item.Properties.Properties)
                {
                    if (!string.IsNullOrEmpty(item1.LookupName))
                    {
                        glookups.Lookups.Add(new GLookup()
                        {
                            LookupName = item1.LookupName,
                            ControllerName = controllerName,


                            LinkedProperties = new List<string>() { item1.Name },
                        });
                    }
                }
            }
            // The return value is not needed because AddGMethodParameter fills the same glookups
            // object.
            AddGMethodParameter(Solution, glookups);
            return glookups;
        }
        /// <summary>
        /// Applies one property's new lookup to an existing controller model. A known lookup with
        /// an Append collection finds or creates the GLookup of that name, then links the property
        /// and rebuilds its method. An empty name rebuilds the lookup list. An unknown name clears
        /// the property's LookupName.
        /// </summary>
        public void UpdateLookup(PelvevanSolution Solution, GController gController, GProperty gProperty, string lookupName)
        {

            List<LookUpEditModel> lookups = lookupES.GetLookups(Solution);

            var lookup = lookups.FirstOrDefault(x => x.Name == lookupName);
            if (lookup != null)
            {
                if (lookup.Domain.OleDB.QueryExtensions.Where.Append != null)
                {
                    // Controllers built by the fallback branch of Create have no Lookups assigned,
                    // so the collection is created here on first use.
                    if (gController.Repository.Lookups == null)
                    {
                        gController.Repository.Lookups = new GLookups();
                    }
                    var parameters = new List<GMethodParameter>();
                    ObservableCollection<LookupAppend> lookupAppends = lookup.Domain.OleDB.QueryExtensions.Where.Append;

                    if (lookupAppends.Count > 0)
                    {
                        foreach (LookupAppend item in lookupAppends)
                        {
                            parameters.Add(new GMethodParameter()
                            {
                                DataType = item.DataType,
                                Name = item.FieldName
                            });

                        }
                    }

                    // GLookups are matched by LookupName, so a second property using the same
                    // lookup joins the existing entry instead of adding another.
                    var glookup = gController.Repository.Lookups.Lookups.FirstOrDefault(x => x.LookupName == lookupName);
                    if (glookup == null)
                    {
                        glookup = new GLookup() { LinkedProperties = new List<string>() };
                        gController.Repository.Lookups.Lookups.Add(glookup);
                    }

                    glookup.ControllerName = gController.ControllerName;
                    glookup.LookupName = lookupName;
                    // The property name is appended on each call and is never checked against the
                    // names already in the list.
                    glookup.LinkedProperties.Add(gProperty.Name);
                    glookup.Method = new GRepositoryMethod()
                    {
                        MethodName = "Get" + lookupName + "Lookup",
                        Parameters = parameters
                    };
                }
            }
            // An empty lookupName means the property's lookup was cleared. The lookup list is
            // rebuilt from the properties of all base entities in the controller that still have
            // a LookupName set.
            if (string.IsNullOrEmpty(lookupName))
            {
                // The rebuild only runs when gProperty belongs to one of this controller's base
                // entities.
                var tempForClean = gController.Model.GBaseEntities.BaseEntities.Where(x => x.Properties.Properties.Contains(gProperty)).ToList();

                if (tempForClean.Count > 0)
                {
                    // These are the properties across all base entities that still have a lookup
                    // name after the change.
                    var gPropertiesRemoved = gController.Model.GBaseEntities.BaseEntities.SelectMany(x => x.Properties.Properties).Where(x => !string.IsNullOrEmpty(x.LookupName)).ToList();
                    ObservableCollection<GLookup> gLookups = new ObservableCollection<GLookup>();
                    foreach (var item in gPropertiesRemoved)
                    {
                        // First throws if a property names a lookup that has no GLookup in the
                        // repository. Every LookupName on these properties must already
                        // have a matching entry here.
                        gLookups.Add(gController.Repository.Lookups.Lookups.First(x => x.LookupName == item.LookupName));
                    }
                    // The list is replaced, so lookups no property in this controller uses any
                    // more are dropped.
                    gController.Repository.Lookups.Lookups = gLookups;
                }


            }
            // A non-empty name with no matching definition clears the property's LookupName so
            // that it does not keep naming a lookup that does not exist. A known lookup without an
            // Append collection keeps the name but gets no GLookup.
            if (!string.IsNullOrEmpty(lookupName) && lookup == null)
            {
                gProperty.LookupName = "";
            }
            if (gController.Repository.Lookups != null)
            {
                // This runs on every call and replaces the collection with a new instance, so code
                // holding the old ObservableCollection sees no later changes. Distinct removes
                // entries equal under GLookup's equality.
                gController.Repository.Lookups.Lookups = new ObservableCollection<GLookup>(gController.Repository.Lookups.Lookups.Distinct());
            }
        }
        /// <summary>
        /// Serializes the whole GControllerList and overwrites the solution's file. Null members
        /// are left out of the JSON. Only FileNotFoundException is turned into a false result, and
        /// other serialization or IO exceptions reach the caller.
        /// </summary>
        public bool SaveGControllerJson(PelvevanSolution solution)
        {
            try
            {
                var settings = new Newtonsoft.Json.JsonSerializerSettings
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                    MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore
                };
                string filePath = GetSolutionPath(solution);
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(this.GControllerList, settings);
                File.WriteAllText(filePath, json);
                return true;

            }
            catch (FileNotFoundException ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }


        }
        /// <summary>
        /// Reads the disk only when the solution differs from the last one loaded or the list is
        /// empty. Otherwise the in-memory list, with any unsaved edits, is kept.
        /// </summary>
        public void LoadGControllerJson(PelvevanSolution solution)
        {

            // Ensures the list exists before its Count is read below.
            if (GControllerList == null)
            {
                GControllerList = new GControllerList();
            }
            if (solutionId != solution.Configuration.ID || GControllerList.GControllers.Count == 0)
            {
                try
                {
                    string filePath = GetSolutionPath(solution);
                    if (File.Exists(filePath))
                    {
                        var json = File.ReadAllText(filePath);

                        // With an empty file, the current list is left as it is, and the solution
                        // ID is still recorded below.
                        if (!string.IsNullOrEmpty(json))
                        {

                            // The whole list is replaced by the deserialized content, so any
                            // earlier in-memory models are discarded.
                            GControllerList = Newtonsoft.Json.JsonConvert.DeserializeObject<GControllerList>(json);
                        }
                    }
                    else
                    {
                        // When there is no file, the list is cleared and this solution is recorded.
                        // The next call with the same solution checks the disk again while the
                        // list is still empty.
                        GControllerList = new GControllerList();
                        solutionId = solution.Configuration.ID;
                        return;
                    }
                    solutionId = solution.Configuration.ID;
                }
                catch (FileNotFoundException ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
        }
    }


}
