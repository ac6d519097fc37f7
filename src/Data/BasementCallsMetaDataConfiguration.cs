namespace Pelvevan.Blazor.Editor.Data
{
    /// <summary>
    /// The catalogue of basement functions the basement call builder offers, bound from the
    /// "BasementCallsMetaDataConfiguration" section of the host's settings: categories, each with
    /// groups of functions and their parameters. Member names follow the settings' JSON keys.
    /// </summary>
    public class BasementCallsMetaDataConfiguration
    {
        public List<BasementCallsMetaData> BasementCallsMetaData { get; set; } = new();
    }

    /// <summary>One category (for example "Users") of basement functions.</summary>
    public class BasementCallsMetaData
    {
        public string name { get; set; }

        public List<BasementFunctionGroup> FunctionGroup { get; set; } = new();
    }

    /// <summary>A named group of functions within a category.</summary>
    public class BasementFunctionGroup
    {
        public string name { get; set; }

        public List<BasementFunction> BasementFunction { get; set; } = new();
    }

    /// <summary>
    /// A function the platform's basement runs: called as "Basement:{category}.{name}(type:value,...)".
    /// Parameters is null for a function without parameters.
    /// </summary>
    public class BasementFunction
    {
        public string name { get; set; }

        public string description { get; set; }

        public string exampleUsage { get; set; }

        public List<BasementFunctionParameter> Parameters { get; set; }
    }

    /// <summary>A parameter of a basement function; InputValue holds what the editor user typed.</summary>
    public class BasementFunctionParameter
    {
        public string name { get; set; }

        public string dataType { get; set; }

        public string exampleValue { get; set; }

        public string InputValue { get; set; }
    }
}
