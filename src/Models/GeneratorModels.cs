using System.Collections.ObjectModel;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Blazor.Editor.Models
{
    // The code generator's description of the C# code made for a business controller (a model
    // class and a repository class), built by GeneratorModelFactory, edited in the code generator
    // tabs, written out by GGenerator and kept per solution as JSON.

    /// <summary>The generated code of every controller of one solution.</summary>
    public class GControllerList
    {
        public List<GController> GControllers { get; set; } = new();
    }

    /// <summary>The code generated for one business controller.</summary>
    public class GController
    {
        public string ControllerName { get; set; }

        public string SolutionName { get; set; }

        /// <summary>The namespace the generated classes go in (the solution's name).</summary>
        public string Namespace { get; set; }

        public List<string> Usings { get; set; } = new();

        public GModel Model { get; set; } = new();

        public GRepository Repository { get; set; } = new();
    }

    /// <summary>The generated model class: one property per base entity property.</summary>
    public class GModel
    {
        private string className;

        public string ControllerName { get; set; }

        /// <summary>Defaults to "{ControllerName}Model".</summary>
        public string ClassName
        {
            get => string.IsNullOrEmpty(className) ? ControllerName + "Model" : className;
            set => className = value;
        }

        public GBaseEntities GBaseEntities { get; set; } = new();

        /// <summary>Marks the class [Serializable].</summary>
        public bool Serializable { get; set; } = true;

        /// <summary>Adds an Errors collection to the class.</summary>
        public bool IncludeErrors { get; set; }

        /// <summary>Adds a constructor that reads the values from a DataRow.</summary>
        public bool IncludeDataRowConstuctor { get; set; } = true;
    }

    public class GBaseEntities
    {
        public List<GBaseEntity> BaseEntities { get; set; } = new();
    }

    /// <summary>A base entity of the controller's business entity (Main: its main base entity).</summary>
    public class GBaseEntity
    {
        public string Name { get; set; }

        public bool Main { get; set; }

        public GProperties Properties { get; set; } = new();
    }

    public class GProperties
    {
        public List<GProperty> Properties { get; set; } = new();
    }

    /// <summary>One property of the generated model class.</summary>
    public class GProperty
    {
        /// <summary>The base entity property's name.</summary>
        public string Name { get; set; }

        /// <summary>The name in the generated code when it differs from Name.</summary>
        public string CustomName { get; set; }

        /// <summary>The C# type ("string", "int", "DateTime" ...).</summary>
        public string Type { get; set; }

        public bool IsNullable { get; set; }

        public bool Required { get; set; }

        /// <summary>The key of the main base entity.</summary>
        public bool KeyProperty { get; set; }

        public string LookupName { get; set; }

        public string BaseEntityName { get; set; }

        /// <summary>XML documentation written above the property.</summary>
        public string Summery { get; set; }

        /// <summary>The setter written in the accessor braces ("set", "private set", "init").</summary>
        public string SetType { get; set; } = "set";

        /// <summary>Only enabled properties are generated.</summary>
        public bool Enable { get; set; } = true;
    }

    /// <summary>The generated repository class and which of its methods are written.</summary>
    public class GRepository
    {
        private string repositoryName;

        public string ControllerName { get; set; }

        /// <summary>Defaults to "{ControllerName}Repository".</summary>
        public string RepositoryName
        {
            get => string.IsNullOrEmpty(repositoryName) ? ControllerName + "Repository" : repositoryName;
            set => repositoryName = value;
        }

        public bool GetAll { get; set; } = true;

        public bool Get { get; set; } = true;

        public bool GetSbe { get; set; } = true;

        public bool GetSbel { get; set; } = true;

        public bool Create { get; set; } = true;

        public bool Update { get; set; } = true;

        public bool Delete { get; set; } = true;

        public bool IncludeLookups { get; set; } = true;

        public bool IncludeMethods { get; set; } = true;

        public GLookups Lookups { get; set; } = new();

        public GExtendedMethods ExtendedMethods { get; set; } = new();
    }

    public class GLookups
    {
        public ObservableCollection<GLookup> Lookups { get; set; } = new();
    }

    /// <summary>A lookup the repository reads, with the model properties that use it.</summary>
    public class GLookup : BaseEditModel
    {
        public string LookupName { get; set; }

        public string ControllerName { get; set; }

        public List<string> LinkedProperties { get; set; } = new();

        public GRepositoryMethod Method { get; set; } = new();

        /// <summary>"DataTable", or the item type of the returned list.</summary>
        public string ReturnType { get; set; } = "DataTable";
    }

    public class GExtendedMethods
    {
        public List<GExtendedMethod> ExtendedMethods { get; set; } = new();
    }

    /// <summary>An extended method of the controller, called through the repository.</summary>
    public class GExtendedMethod
    {
        public string ControllerName { get; set; }

        public GRepositoryMethod Method { get; set; } = new();
    }

    /// <summary>A method of the generated repository.</summary>
    public class GRepositoryMethod
    {
        public GRepositoryMethod()
        {
        }

        public GRepositoryMethod(string methodName, List<GMethodParameter> parameters)
        {
            MethodName = methodName;
            Parameters = parameters ?? new();
        }

        public string MethodName { get; set; }

        public string Accessor { get; set; } = "public";

        public bool IsAsync { get; set; }

        /// <summary>XML documentation written above the method.</summary>
        public string Summery { get; set; }

        public List<GMethodParameter> Parameters { get; set; } = new();
    }

    public class GMethodParameter
    {
        public string Name { get; set; }

        public string DataType { get; set; }
    }
}
