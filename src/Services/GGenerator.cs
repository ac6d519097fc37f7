/*
 * Builds C# source text from editor models: a flat property class from business entity edit
 * models, and a model class and a repository class from a GController description. The
 * namespace-level entry points write the usings, open the namespace, append the model and/or
 * repository text, indent it one level and close the namespace, returning either a string or UTF-8
 * bytes. Each generator returns its own fragment as a string. Tab depth comes from how many times
 * a fragment passes through AddIdentationToLines on its way out. Only the lookup generator needs
 * the injected lookup edit service, which it uses to read a named lookup's query extensions.
 */
using Pelvevan.Application;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services.EditorServices;
using Pelvevan.Blazor.Editor.Models;
using System.Text;
using BaseEntityEditModel = Pelvevan.Models.EditModel.BaseEntityEditModel;
using Property = Pelvevan.Models.EditModel.Property;

namespace Pelvevan.Blazor.Editor.Services
{
    public class GGenerator : IGGenerator
    {
        /// <summary>
        /// Used only by GenerateRepoLookup, which is why that method and GenerateRepository are
        /// instance methods while the other generators are static.
        /// </summary>
        private readonly ILookupEditService lookupEditService;

        public GGenerator(ILookupEditService lookupEditService)
        {
            this.lookupEditService = lookupEditService;
        }

        /// <summary>
        /// Emits a class named after the business entity plus the suffix "Model", with one
        /// auto-property per distinct base entity property. For example, beModel "Order" with base
        /// entities "Header" and "Line" yields "public class OrderModel" holding the union of their
        /// properties. The text is returned without usings or a namespace.
        /// </summary>
        public string GetBusinessEntitiesModelCode(BusinessEntityEditModel beModel, List<BaseEntityEditModel> beList)
        {
            var code = "";
            var entities = new List<BaseEntityEditModel>();

            // Each base entity referenced by the business entity must exist in beList under the
            // same Name. Otherwise FirstOrDefault adds null, and reading x.Properties on the next
            // step throws NullReferenceException.
            foreach (var entity in beModel.BaseEntity)
            {
                entities.Add(beList.FirstOrDefault(baseEntityEditModel => baseEntityEditModel.Name == entity.Name));
            }

            // Flattens the property lists of all resolved entities and keeps only the first
            // property seen for each BaseEntityPropertyName. Order follows beModel.BaseEntity, so
            // if two entities both expose "Id", the copy from the earlier entity decides its type.
            var properties = entities.Select(x => x.Properties).SelectMany(x => x.Property).DistinctBy(x=>x.BaseEntityPropertyName).ToList();
            
            code += $"public class {beModel.Name}Model\n";
            code += "{\n";
            foreach (var property in properties)
            {
                // PropCheck maps the stored data type to a C# type, so a "date" column becomes
                // "DateTime?" and a boolean-flagged property becomes "bool".
                code += $"\tpublic {PropCheck(property)} {property.BaseEntityPropertyName} {{get; set;}}\n";
            }

            code += "}\n";

            return code;
        }

        /// <summary>
        /// Produces the same text as EncloseModelWithNameSpace, but encoded as UTF-8 bytes for
        /// download as a .cs file.
        /// </summary>
        public byte[] GetModelCsFile(PelvevanSolution solution, GController gController)
        {
            var complete = "";
            var model = "";

            complete += AddUsings(gController);
            complete += $"namespace {gController.Namespace}\n";
            complete += "{\n";
            // The model is built unindented at namespace level and then shifted one tab, so its
            // class body, which GenerateModel already indented once, ends up two tabs deep.
            model += GenerateModel(gController);
            model = AddIdentationToLines(1, model);
            complete += model;
            complete += "}";

            return Encoding.UTF8.GetBytes(complete);
        }

        /// <summary>
        /// Wraps only the repository class in usings and a namespace and returns it as UTF-8 bytes.
        /// If gController.Repository is null, the result is a namespace with an empty body.
        /// </summary>
        public byte[] GetRepositoryCsFile(PelvevanSolution solution, GController gController)
        {
            var complete = "";
            var repository = "";

            complete += AddUsings(gController);
            complete += $"namespace {gController.Namespace}\n";
            complete += "{\n";
            // Unlike the model, the repository members are already indented by their own
            // generators, so this single extra level only accounts for the namespace.
            repository += GenerateRepository(solution, gController);
            repository = AddIdentationToLines(1, repository);
            complete += repository;
            complete += "}";
            return Encoding.UTF8.GetBytes(complete);
        }

        public string EncloseModelWithNameSpace(PelvevanSolution solution, GController gController)
        {
            var complete = "";
            var model = "";

            complete += AddUsings(gController);
            complete += $"namespace {gController.Namespace}\n";
            complete += "{\n";
            model += GenerateModel(gController);
            model = AddIdentationToLines(1, model);
            complete += model;
            complete += "}";

            return complete;
        }

        /// <summary>
        /// Emits the model class followed by the repository class in one namespace.
        /// GenerateRepository returns an empty string when no repository is configured, leaving
        /// just the model.
        /// </summary>
        public string EncloseModelAndRepoWithNameSpace(PelvevanSolution solution, GController gController)
        {
            var complete = "";
            var model = "";

            complete += AddUsings(gController);
            complete += $"namespace {gController.Namespace}\n";
            complete += "{\n";
            model += GenerateModel(gController);
            model += GenerateRepository(solution, gController);
            model = AddIdentationToLines(1, model);
            complete += model;
            complete += "}";

            return complete;
        }


        /// <summary>
        /// Writes one "using X;" line per entry in gController.Usings, in list order and without
        /// deduplication. An empty list yields an empty string.
        /// </summary>
        private static string AddUsings(GController gController)
        {
            var usings = string.Empty;
            foreach (var u in gController.Usings)
            {
                usings += $"using {u};" + "\n";
            }

            return usings;
        }

        /// <summary>
        /// Builds the partial model class at namespace level. The members are generated unindented,
        /// then indented once as a block. Only the class header and closing brace stay at column
        /// zero.
        /// </summary>
        private static string GenerateModel(GController gController)
        {
            var model = "";

            //START;
            if (gController.Model.Serializable)
            {
                model += "[Serializable]\n";
            }

            model += $"public partial class {gController.Model.ClassName}\n";
            model += "{\n";
            // Properties from all of the model's base entities are merged and deduplicated by
            // Name, keeping the first occurrence. The same list feeds the property declarations
            // and both mapping constructors, so they always cover the same names.
            var properties = gController.Model.GBaseEntities.BaseEntities.SelectMany(x => x.Properties.Properties)
                .DistinctBy(x => x.Name).ToList();
            var content = "";
            content += GenerateModelProperties(gController, properties);

            // Member order in the output is fixed: properties, parameterless constructor,
            // GetEntity, DataRow constructor, IBusinessEntity constructor.
            content += GenerateModelCtor(gController.Model.ClassName);
            content += GenerateModelGetEntity();
            content += GenerateModelDataRowCtor(gController.Model.ClassName, properties);
            content += GenerateModelBusinessEntityCtor(gController.Model.ClassName, properties);

            content = AddIdentationToLines(1, content);
            model += content;

            //END
            model += "}\n";
            return model;
        }

        /// <summary>
        /// Emits the repository class only when gController.Repository is set, and returns an empty
        /// string otherwise. Each flag adds one group of members in a fixed order. Each member
        /// generator indents its own text one level, so the content is appended here without
        /// further indentation.
        /// </summary>
        private string GenerateRepository(PelvevanSolution solution, GController gController)
        {
            var repository = "";
            if (gController.Repository != null)
            {
                //START 
                repository += $"public partial class {gController.Repository.RepositoryName}\n";
                repository += "{\n";
                var content = "";
                
                // The services block is always emitted because every other repository member uses
                // the controllerService field and _controllerName it declares.
                content += GenerateRepoServices(gController);
                
                if (gController.Repository.GetSbel)
                {
                    content += GenerateRepoGetSbel();
                }

                // The generated GetAllAsync calls GetSbelAsync, so the emitted class compiles only
                // if GetSbel is also set.
                if (gController.Repository.GetAll)
                {
                    content += GenerateRepoGetAll(gController);
                }

                if (gController.Repository.GetSbe)
                {
                    content += GenerateRepoGetSbe();
                }
                
                // The generated GetAsync calls GetSbeAsync, which is emitted only when GetSbel is
                // set. The generated extended methods depend on GetSbeAsync in the same way.
                if (gController.Repository.Get)
                {
                    content += GenerateRepoGet(gController);
                }
                
                if (gController.Repository.Delete)
                {
                    content += GenerateRepoDelete();
                    
                }

                if (gController.Repository.Update)
                {
                    content += GenerateRepoUpdate(gController);
                }
                
                if (gController.Repository.Create)
                {
                    content += GenerateRepoCreate(gController);
                }

                if (gController.Repository.IncludeLookups)
                {
                    content += GenerateRepoLookup(solution, gController);
                }

                if (gController.Repository.IncludeMethods)
                {
                    content += GenerateExtendedMethods(gController);
                }


                repository += content;

                //END
                repository += "}\n";
                repository += "\n";
            }

            return repository;
        }

        /// <summary>
        /// Returns level tab characters, for example "\t\t" for 2. Zero or a negative level returns
        /// an empty string.
        /// </summary>
        private static string AddIdentation(int level)
        {
            var new_ = string.Empty;
            for (var i = 0; i < level; i++)
            {
                new_ += "\t";
            }

            return new_;
        }

        /// <summary>
        /// Prefixes every line of body with level tabs and ends each line with "\n". For example,
        /// level 1 turns "a\nb" into "\ta\n\tb\n". Because StringReader.ReadLine splits on "\r\n",
        /// "\r" and "\n", line endings come out as "\n". A missing final newline is added, and an
        /// empty body returns "". Empty lines also receive the tabs.
        /// </summary>
        private static string AddIdentationToLines(int level, string body)
        {
            var new_ = "";

            var br = new StringReader(body);
            while (true)
            {
                var temp = br.ReadLine();
                if (temp == null)
                {
                    break;
                }
                else
                {
                    for (var i = 0; i < level; i++)
                    {
                        temp = temp.Insert(0, "\t");
                    }

                    temp += "\n";
                    new_ += temp;
                }
            }
            return new_;
        }

        /// <summary>
        /// Lowercases only the first character, so "CustomerOrder" becomes "customerOrder"; the
        /// result names the locals and parameters in the generated code. An empty string throws
        /// ArgumentOutOfRangeException from Substring(0, 1).
        /// </summary>
        private static string LowerTheFirstChar(string value)
        {
            return value.Substring(0, 1).ToLower() + value.Substring(1, value.Length - 1);
        }

        /// <summary>
        /// Used for lookup method parameter types. Unlike PropCheck, it maps dates to non-nullable
        /// DateTime and has no cases for "oledbimage" or "time". Any other type name passes through
        /// unchanged.
        /// </summary>
        private static string TypeCheck(string type)
        {
            return type switch
            {
                "guid" => "string",
                "date" => "DateTime",
                "datetime" => "DateTime",
                _ => type
            };
        }

        /// <summary>
        /// The TreatAsBoolean flag takes precedence over the data type. Otherwise the known
        /// database types map to C# types, with nullable value types for date and time. Unknown
        /// types are written verbatim as the C# type name.
        /// </summary>
        private static string PropCheck(Property prop)
        {
            if (prop.TreatAsBoolean)
            {
                return "bool";
            }
            return prop.DataType switch
            {
                "guid" => "string",
                "date" => "DateTime?",
                "datetime" => "DateTime?",
                "oledbimage" => "byte[]",
                "time" => "TimeSpan?",
                _ => prop.DataType
            };
        }
        
        /// <summary>
        /// Writes one auto-property per enabled property. Each one can have an XML summary, [Key]
        /// and [Required] attributes, a nullable marker and a custom display name. Disabled
        /// properties are skipped entirely.
        /// </summary>
        private static string GenerateModelProperties(GController gController, List<GProperty> properties)
        {
            var content = "";

            if (gController.Model.IncludeErrors)
            {
                //For microservices, it's better to return errors,
                //for applications, exception is preferred because GetError may not be reached.
                content += "public Error Errors {get; set;}\n";
            }

            foreach (var property in properties)
            {
                if (property.Enable)
                {
                    //Nullable 
                    var Null = property.IsNullable ? "?" : "";

                    //Custom Name
                    var Name = !string.IsNullOrEmpty(property.CustomName) ? property.CustomName : property.Name;

                    //Summary
                    if (!string.IsNullOrEmpty(property.Summery))
                    {
                        content += "/// <summary>\n";
                        // The stored summary may span several lines, and each line gets its own
                        // "/// " prefix so the generated XML doc comment stays valid.
                        var br = new StringReader(property.Summery);
                        var temp = "";
                        while (true)
                        {
                            temp = br.ReadLine();
                            if (temp == null)
                            {
                                break;
                            }
                            else
                            {
                                content += "/// " + temp + "\n";
                            }
                        }
                        content += "/// </summary>\n";
                    }

                    //Attributes KeyProperty, IsRequired
                    if (property.KeyProperty)
                    {
                        content += "[Key]\n";
                    }
                    if (property.Required)
                    {
                        content += "[Required]\n";
                    }
                    
                    // The type comes from property.Type rather than PropCheck, and SetType is
                    // written verbatim as the setter part. For example, Type "int", IsNullable
                    // true and SetType "set" give "public int? Count {get; set;}".
                    content += $"public {property.Type}{Null} {Name} {{get; {property.SetType};}}\n";
                }
            }

            return content;
        }

        /// <summary>
        /// Emits an empty public parameterless constructor, which lets the generated model be
        /// created with no source data.
        /// </summary>
        private static string GenerateModelCtor(string className)
        {
            var content = "";
            content += $"public {className}()\n";
            content += "{\n";
            content += "\n";
            content += "}\n";
            return content;
        }

        /// <summary>
        /// Emits a constructor that fills the model from a DataRow. Each assignment is guarded by a
        /// column-existence check, so rows carrying only some columns still work. Columns are
        /// matched by the stored property Name, while the assignment targets the custom name when
        /// one is set.
        /// </summary>
        private static string GenerateModelDataRowCtor(string className, List<GProperty> properties)
        {
            var content = "";
            content += $"public {className}(DataRow row)\n";
            content += "{\n";
            var temp = "";
            foreach (var property in properties)
            {
                var name = !string.IsNullOrEmpty(property.CustomName) ? property.CustomName : property.Name;
                temp += $"if (row.Table.Columns.Contains(\"{property.Name}\"))" + "\n";
                temp += "{\n";
                // The assignment sits one tab inside its if block here. The whole block is then
                // indented once more at the constructor-body level.
                temp += $"{AddIdentation(1)}{name} = row.GetProperty<{property.Type}>(\"{property.Name}\");\n";
                temp += "}\n";
            }

            temp = AddIdentationToLines(1, temp);
            content += temp;
            content += "}\n";
            return content;
        }

        /// <summary>
        /// Emits GetEntity, which copies the model's values into the business entity it is given
        /// and returns that same instance. The generated Update and Create methods rely on it.
        /// </summary>
        private static string GenerateModelGetEntity()
        {
            var content = "";
            content += "public IBusinessEntity GetEntity(IBusinessEntity be)\n";
            content += "{\n";
            content += AddIdentation(1) + "be.SetProperty(this);\n";
            content += AddIdentation(1) + "return be;\n";
            content += "}\n";
            return content;
        }

        /// <summary>
        /// Emits the reverse mapping of GetEntity: each model property is read from the business
        /// entity by its stored Name. Unlike the DataRow constructor, there is no existence check,
        /// so every property is read.
        /// </summary>
        private static string GenerateModelBusinessEntityCtor(string className, List<GProperty> properties)
        {
            var content = "";
            content += $"public {className}(IBusinessEntity be)\n";
            content += "{\n";
            var temp = "";
            foreach (var property in properties)
            {
                var name = !string.IsNullOrEmpty(property.CustomName) ? property.CustomName : property.Name;
                temp += $"{name} = be.GetProperty<{property.Type}>(\"{property.Name}\");" + "\n";
            }

            temp = AddIdentationToLines(1, temp);
            content += temp;
            content += "}\n";
            return content;
        }

        /// <summary>
        /// Emits the shared repository state: an Errors collection, the injected controller service
        /// and the controller name taken from the repository settings. All generated data methods
        /// pass this controller name to the service.
        /// </summary>
        public static string GenerateRepoServices(GController gController)
        {
            var content = "";
            content += "#region constructor that injects needed services such as: controllerService;\n";
            content += "public Errors Errors {get; set;} = new();\n";
            content += "private readonly IControllerService controllerService;\n";
            content += $"string _controllerName = \"{gController.Repository.ControllerName}\";\n";
            content += $"public {gController.Repository.RepositoryName}(IControllerService controllerService)\n";
            content += "{\n";
            content += AddIdentation(1) + "this.controllerService = controllerService;\n";
            content += "}\n";
            content += "#endregion\n";
            
            // Indented here rather than by GenerateRepository, to place the block at class-member
            // depth inside the repository class.
            content = AddIdentationToLines(1, content);
            content += "\n";

            return content;
        }

        /// <summary>
        /// Emits GetSbelAsync, which fetches a list of business entities through the controller
        /// service. Null arguments are replaced with empty search and sort models and a 0 to 1000
        /// range. On any service error, it copies the service's errors into Errors and returns
        /// null.
        /// </summary>
        public static string GenerateRepoGetSbel()
        {
            var content = "";
            content +=
                "public async Task<PelvevanBusinessEntityList> GetSbelAsync(List<SearchFieldModel> searchFields = null, SortFieldsModel sortField = null, int? start = null, int? end = null)" +
                "\n";
            content += "{\n";

            var body = "";

            body += "//we check if any of these are null then we create them.\n";
            body += "searchFields ??= new();\n";
            body += "sortField ??= new();\n";
            body += "start ??= 0;\n";
            body += "end ??= 1000;\n";

            body += "\n";
            body +=
                "var result = await controllerService.GetSbelAsync(_controllerName, searchFields, sortField,null , start.Value, end.Value);\n";
            body += "//Error Check\n";
            body += "if (controllerService.Errors.Count > 0)\n";
            body += "{\n";
            body += AddIdentation(1) + "Errors = controllerService.Errors;\n";
            body += AddIdentation(1) + "return null;\n";
            body += "}\n";

            body += "return result;\n";

            body = AddIdentationToLines(1, body);
            content += body;

            content += "}\n";

            // The body was already indented once inside the method, and this second pass moves the
            // whole method to class-member depth.
            content = AddIdentationToLines(1, content);
            content += "\n";
            return content;
        }

        /// <summary>
        /// Emits GetAllAsync, which uses the same defaults as GetSbelAsync and then converts each
        /// returned business entity to the model class. For class "Customer", the loop variable is
        /// named "customer".
        /// </summary>
        public static string GenerateRepoGetAll(GController gController)
        {
            var content = "";
            content +=
                $"public async Task<List<{gController.Model.ClassName}>> GetAllAsync(List<SearchFieldModel> searchFields = null, SortFieldsModel sortField = null, int? start = null, int? end = null)" +
                "\n";
            content += "{\n";

            var body = "";

            body += "searchFields ??= new();\n";
            body += "sortField ??= new();\n";
            body += "start ??= 0;\n";
            body += "end ??= 1000;\n";

            body += "\n";
            body +=
                $"var sbel = await GetSbelAsync(searchFields, sortField, start.Value, end.Value);\n";

            body += $"var modelsList = new List<{gController.Model.ClassName}>();\n";
            body += "foreach (var sbe in sbel)\n";
            body += "{\n";
            // The conversion passes sbe.Data to one of the model constructors emitted by
            // GenerateModel, so the model class must be generated alongside the repository.
            body += $"{AddIdentation(1)}var {LowerTheFirstChar(gController.Model.ClassName)} = new {gController.Model.ClassName}(sbe.Data);\n";
            body += $"{AddIdentation(1)}modelsList.Add({LowerTheFirstChar(gController.Model.ClassName)});\n";
            body += "}\n";


            body += "return modelsList;\n";

            body = AddIdentationToLines(1, body);
            content += body;

            content += "}\n";

            content = AddIdentationToLines(1, content);
            content += "\n";
            return content;
        }
        
        /// <summary>
        /// Emits GetSbeAsync, which loads a single business entity by key through the controller
        /// service. On any service error, it copies the errors into Errors and returns null.
        /// </summary>
        public static string GenerateRepoGetSbe()
        {
            var content = "";
            content +=
                "public async Task<PelvevanBusinessEntity> GetSbeAsync(string key)" +
                "\n";
            content += "{\n";

            var body = "";

            body +=
                "var sbe = await controllerService.GetSbeAsync(_controllerName, key);\n";
            body += "//Error Check\n";
            body += "if (controllerService.Errors.Count > 0)\n";
            body += "{\n";
            body += AddIdentation(1) + "Errors = controllerService.Errors;\n";
            body += AddIdentation(1) + "return null;\n";
            body += "}\n";

            body += "return sbe;\n";

            body = AddIdentationToLines(1, body);
            content += body;

            content += "}\n";

            content = AddIdentationToLines(1, content);
            content += "\n";
            return content;
        }
        
        /// <summary>
        /// Emits GetAsync, which loads the entity through GetSbeAsync and wraps its Data in a new
        /// model instance.
        /// </summary>
        public static string GenerateRepoGet(GController gController)
        {
            var content = "";
            content +=
                $"public async Task<{gController.Model.ClassName}> GetAsync(string key)" +
                "\n";
            content += "{\n";

            var body = "";

            body += "var sbe = await GetSbeAsync(key);\n";
            body += $"var model = new {gController.Model.ClassName}(sbe.Data);\n";
            
            body += "return model;\n";

            body = AddIdentationToLines(1, body);
            content += body;

            content += "}\n";

            content = AddIdentationToLines(1, content);
            content += "\n";
            return content;
        }
        
        /// <summary>
        /// Emits two members named DeleteAsync: a synchronous overload taking an IBusinessEntity,
        /// and an async overload taking a key. The key overload loads the entity and passes its
        /// Data to the first.
        /// </summary>
        public static string GenerateRepoDelete()
        {
            var content = "";
            content +=
                "public void DeleteAsync(IBusinessEntity be)" + "\n";
            content += "{\n";

            var body = "";

            body += "var controller = controllerService.GetController(_controllerName);\n";
            body += "controller.Delete(be);\n";
            body += "//Error Check\n";
            body += "if (controllerService.Errors.Count > 0)\n";
            body += "{\n";
            body += AddIdentation(1) + "Errors = controller.Errors;\n";
            body += "}\n";

            body = AddIdentationToLines(1, body);
            content += body;
            content += "}\n";

            content += "\n";
            content +=
                "public async Task DeleteAsync(string key)" + "\n";
            content += "{\n";

            body = "";

            body += "var sbe = await controllerService.GetSbeAsync(_controllerName, key);\n";
            body += "DeleteAsync(sbe.Data);\n";

            body = AddIdentationToLines(1, body);
            content += body;

            content += "}\n";

            // Both overloads are built at column zero and indented together once, so they share
            // class-member depth.
            content = AddIdentationToLines(1, content);
            content += "\n";
            return content;
        }
        
        /// <summary>
        /// Emits UpdateAsync. The generated code reloads the stored entity by the model's key,
        /// copies the model onto it through GetEntity, saves it through UpdateSbeAsync and returns
        /// a fresh model built from the entity.
        /// </summary>
        public static string GenerateRepoUpdate(GController gController)
        {
            var content = "";
            content += $"public async Task<{gController.Model.ClassName}> UpdateAsync({gController.Model.ClassName} {LowerTheFirstChar(gController.Model.ClassName)})" + "\n";
            content += "{\n";

            var body = "";

            // Requires a base entity flagged Main that has a property flagged KeyProperty. If
            // either is missing, FirstOrDefault yields null and the next dereference throws
            // NullReferenceException while generating.
            var key = gController.Model.GBaseEntities.BaseEntities.FirstOrDefault(x => x.Main).Properties.Properties.FirstOrDefault(x => x.KeyProperty);
            // The key is read from the model through its custom name when one is set. This matches
            // the property name GenerateModelProperties gave that member.
            body += $"var sbe = await controllerService.GetSbeAsync(_controllerName, {LowerTheFirstChar(gController.Model.ClassName)}.{(!string.IsNullOrEmpty(key.CustomName) ? key.CustomName : key.Name)});\n";
            body += $"await controllerService.UpdateSbeAsync({LowerTheFirstChar(gController.Model.ClassName)}.GetEntity(sbe.Data), true);\n";
            body += "if (controllerService.Errors.Count > 0)\n";
            body += "{\n";
            body += AddIdentation(1) + "Errors = controllerService.Errors;\n";
            body += AddIdentation(1) + "{\n";
            body += AddIdentation(2) + $"var result = new {gController.Model.ClassName}(sbe.Data);\n";
            body += AddIdentation(2) + "return result;\n";
            body += AddIdentation(1) + "}\n";

            body += "\n";
            body += "}\n";
            body += "\n";

            // This line has no trailing newline, but AddIdentationToLines below appends one, so
            // the closing brace still lands on its own line.
            body += $"return new {gController.Model.ClassName}(sbe.Data);";

            body = AddIdentationToLines(1, body);
            content += body;

            content += "}\n";

            content = AddIdentationToLines(1, content);
            content += "\n";
            return content;
        }
        
        /// <summary>
        /// Emits Create, which gets a new business entity from the controller service, fills it
        /// from the model through GetEntity, and passes it to the controller's Create. The method
        /// then copies the controller's errors into Errors and returns a model rebuilt from that
        /// entity.
        /// </summary>
        public static string GenerateRepoCreate(GController gController)
        {
            var content = "";
            content +=
                $"public async Task<{gController.Model.ClassName}> Create({gController.Model.ClassName} model)" +
                "\n";
            content += "{\n";

            var body = "";
            
            body += "//await keyword should be added after the update \n";
            body += "var controller = controllerService.GetController(_controllerName);\n";
            body += "var sbe = controllerService.GetNewSbe(controller);\n";
            body += "controller.Create(model.GetEntity(sbe.Data));\n";
            body += "Errors = controller.Errors;\n";
            body += $"return new {gController.Model.ClassName}(sbe.Data);\n";
            

            body = AddIdentationToLines(1, body);
            content += body;

            content += "}\n";

            content = AddIdentationToLines(1, content);
            content += "\n";
            return content;
        }

        /// <summary>
        /// Emits one method per configured lookup inside a "Lookup" region. The lookup's settings
        /// decide the method's parameters, return type, async form, access modifier and summary.
        /// Query-extension filters are read from the solution's lookup definitions only when the
        /// method has parameters.
        /// </summary>
        public string GenerateRepoLookup(PelvevanSolution solution, GController gController)
        {
            var content = "";
            content += "#region Lookup\n";
            foreach (var lookup in gController.Repository.Lookups.Lookups)
            {
                var parameters = "";
                if (lookup.Method.Parameters.Count > 0)
                {
                    var paramList = new List<string>();
                    foreach (var parameter in lookup.Method.Parameters)
                    {
                        // Parameter types go through TypeCheck and names are lowercased. A lookup
                        // parameter "CustomerId" of type "guid" becomes "string customerId".
                        paramList.Add(TypeCheck(parameter.DataType) + " " + LowerTheFirstChar(parameter.Name));
                    }

                    parameters = string.Join(", ", paramList.ToArray());
                }

                // Only the exact text "DataTable" returns the table as is. Any other return type T
                // is produced as List<T>.
                var returnType = lookup.ReturnType == "DataTable"
                    ? "DataTable"
                    : $"List<{lookup.ReturnType}>";

                var methodName = lookup.Method.IsAsync
                    ? $"{lookup.Method.MethodName}Async({parameters})"
                    : $"{lookup.Method.MethodName}({parameters})";
                
                // Async methods get an "Async" suffix and return Task of the result type.
                // Synchronous ones return the result type directly.
                var header = lookup.Method.IsAsync
                    ? $"async Task<{returnType}> {methodName}"
                    : $"{returnType} {methodName}";

                if (!string.IsNullOrEmpty(lookup.Method.Summery))
                {
                    content += "/// <summary>\n";
                    var br = new StringReader(lookup.Method.Summery);
                    var temp = "";

                    while (true)
                    {
                        temp = br.ReadLine();
                        if (temp != null)
                        {
                            content += "/// " + temp + "\n";
                        }
                        else
                        {
                            break;
                        }
                    }

                    content += "/// </summary>\n";
                }

                content += $"{lookup.Method.Accessor} {header}" + "\n";
                content += "{\n";

                var body = "";
                body += $"string nameOfLookup = \"{lookup.LookupName}\";\n";
                body += "var filters = new PelvevanLookUpFilters();\n";

                if (lookup.Method.Parameters.Count > 0)
                {
                    // First throws InvalidOperationException if the solution has no lookup with
                    // this LookupName. Parameterless lookups never reach this call and never query
                    // the service.
                    var lookupModel = lookupEditService.GetLookups(solution).First(x => x.Name == lookup.LookupName).Domain
                        .OleDB;

                    foreach (var queryExtensionLookup in lookupModel.QueryExtensions.Where.Append)
                    {
                        // Each appended where clause adds a filter whose value is the parameter
                        // named after the lowercased FieldName. For example, FieldName
                        // "CustomerId" produces "customerId.ToString()", so the method's parameter
                        // names must match those field names for the output to compile.
                        body += $"filters.Add(new PelvevanLookUpFilter(\"{queryExtensionLookup.FieldValue}\", {LowerTheFirstChar(queryExtensionLookup.FieldName)}.ToString(), \"{queryExtensionLookup.Operator}\"));\n";
                    }
                }

                // The synchronous form blocks on the same asynchronous GetLookup call with
                // GetAwaiter().GetResult(), so both forms share one service call.
                body += lookup.Method.IsAsync
                    ? "var table = await controllerService.GetLookup(nameOfLookup, filters);\n"
                    : "var table = controllerService.GetLookup(nameOfLookup, filters).GetAwaiter().GetResult();\n";
                if (lookup.ReturnType != "DataTable")
                {
                    body +=
                        $"List<{lookup.ReturnType}> {LowerTheFirstChar(lookup.ReturnType)}List = new();\n";
                    // For list return types, the generated loop adds one new default-constructed
                    // instance per table row, so the list length always equals the row count.
                    body += "foreach (DataRow row in table.Rows)\n";
                    body += "{\n";
                    body +=
                        $"{AddIdentation(1)}{LowerTheFirstChar(lookup.ReturnType)}List.Add(new {lookup.ReturnType}());\n";
                    body += "}\n";
                    body += $"return {LowerTheFirstChar(lookup.ReturnType)}List;\n";
                }

                else
                {
                    body += "return table;\n";
                }

                body = AddIdentationToLines(1, body);
                content += body;

                content += "}\n";
            }

            content += "#endregion Lookup\n";
            // The whole region is indented once here, placing the lookup methods at class-member
            // depth inside the repository.
            content = AddIdentationToLines(1, content);
            content += "\n";

            return content;
        }

        /// <summary>
        /// Emits a private ExecuteMethodAsync helper, plus two public methods per configured
        /// extended method: one taking an id, which loads the entity through GetSbeAsync, and one
        /// taking the entity itself. Both return whether the controller's extended method
        /// succeeded.
        /// </summary>
        private static string GenerateExtendedMethods(GController gController)
        {
            var content = "";
            var body = "";

            body += "#region ExtendedMethods\n";

            body += "private async Task<bool> ExecuteMethodAsync(string methodName, PelvevanBusinessEntity sbe)\n";
            body += "{\n";
            body += AddIdentation(1) + "var controller = controllerService.GetController(_controllerName);\n";
            // The generated helper runs the named extended method on the controller. On failure,
            // it replaces Errors with the controller's errors before returning false.
            body += AddIdentation(1) + "var success = controller.ExecuteExtendedMethod(methodName, false, sbe);\n";
            body += AddIdentation(1) + "if (!success)\n";
            body += AddIdentation(1) + "{\n";
            body += AddIdentation(2) + $"Errors = new Errors();\n";
            body += AddIdentation(2) + "Errors = controller.Errors;\n";
            body += AddIdentation(1) + "}\n";
            body += AddIdentation(1) + $"return success;\n";
            body += "}\n";
            body += "\n";

            foreach (var extMethod in gController.Repository.ExtendedMethods.ExtendedMethods)
            {
                body += $"public async Task<bool> {extMethod.Method.MethodName}(string id)\n";
                body += "{\n";
                body += $"{AddIdentation(1)}var sbe = await GetSbeAsync(id);\n";
                // The id overload forwards to the overload with the same name that takes the
                // entity, so each configured name always produces the pair.
                body += $"{AddIdentation(1)}var res = await {extMethod.Method.MethodName}(sbe);\n";
                body += $"{AddIdentation(1)}return res;\n";
                body += "}\n";

                body += "\n";

                body += $"public async Task<bool> {extMethod.Method.MethodName}(PelvevanBusinessEntity pelvevanBusinessEntity)\n";
                body += "{\n";
                body += $"{AddIdentation(1)}var methodName = \"{extMethod.Method.MethodName}\";\n";
                body += $"{AddIdentation(1)}//Here run the extendedMethod with the sameName\n";
                body += $"{AddIdentation(1)}var res = await ExecuteMethodAsync(methodName, pelvevanBusinessEntity);\n";
                body += $"{AddIdentation(1)}return res;\n";
                body += "}\n";
            }


            body += "#endregion ExtendedMethods\n";

            // The region is built at class-member level and indented once here, matching the depth
            // of the other repository sections.
            body = AddIdentationToLines(1, body);
            content += body;

            return content;
        }
    }
}
