using System.Collections.ObjectModel;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.Actions;

/// <summary>Calls a web service and hands on its response.</summary>
public class WebServiceAction : BaseAction
{
    public WebServiceMethods Method { get; set; }

    /// <summary>The address called (a text with $$variables$$, or a variable); the editor edits it in place.</summary>
    public PelvevanParameter Navigation { get; set; } = new PelvevanParameter();

    public PelvevanParameters HeaderParameters { get; set; } = new PelvevanParameters();

    public PelvevanParameters Body { get; set; } = new PelvevanParameters();

    public RequestContentType RequestContentType { get; set; }

    public ResponseContentType ResponseContentType { get; set; }

    /// <summary>Timeout in seconds.</summary>
    public int TimeoutDelay { get; set; } = 30;

    public int NumberOfRetryOnFail { get; set; }
}

/// <summary>Fills a template file with parameters and hands on the result.</summary>
public class ExportAction : BaseAction
{
    /// <summary>The folder under the application's Templates folder.</summary>
    public string FolderName { get; set; }

    public string TemplateName { get; set; }

    public PelvevanParameters TemplateParameters { get; set; } = new PelvevanParameters();
}

/// <summary>Parses text (json, xml, a regex, a data table ...) into variables.</summary>
public class DataParserAction : BaseAction
{
    public DataParserInputTypes InputType { get; set; }

    /// <summary>The value parsed; for a variable input its Value is the variable's id.</summary>
    public PelvevanParameter InputParameter { get; set; } = new PelvevanParameter();

    public List<ParserParameter> ParseParameters { get; set; } = new();
}

/// <summary>One value a data parser action takes out of its input.</summary>
public class ParserParameter : BaseEditModel
{
    public string Name { get; set; }

    /// <summary>The path, expression or column read.</summary>
    public string Value { get; set; }

    /// <summary>For a data table input: only rows for which a constraint group holds are used.</summary>
    public ObservableCollection<ConstraintsEditModel> OrConstraint { get; set; } = new();

    public ParserJsonResultTypes JsonResultTypes { get; set; }

    public ParserXmlResultTypes XmlResultTypes { get; set; }

    public ParserRegexResultTypes RegexResultTypes { get; set; }

    public ParserDataTableResultTypes DataTableResultTypes { get; set; }

    /// <summary>The calculation made over <see cref="CalculationColumn"/> (for <see cref="ParserDataTableResultTypes.Calculation"/>).</summary>
    public ParserDataTableOperationResults DataTableOperationResults { get; set; }

    public string CalculationColumn { get; set; }

    /// <summary>Which row is taken (for <see cref="ParserDataTableResultTypes.Row"/>).</summary>
    public ParserDataTableDataRowResults DataTableDataRowResults { get; set; }

    /// <summary>The row index for <see cref="ParserDataTableDataRowResults.Index"/>.</summary>
    public int IndexOf { get; set; }

    /// <summary>The type a file input is read as.</summary>
    public ActionVariableTypes FileCastType { get; set; }
}

public enum ParserJsonResultTypes
{
    Value,
    Object,
    Array,
}

public enum ParserXmlResultTypes
{
    Value,
    Node,
    NodeList,
}

public enum ParserRegexResultTypes
{
    FirstMatch,
    AllMatches,
    IsMatch,
}

public enum ParserDataTableResultTypes
{
    Table,
    Row,
    Calculation,
}

public enum ParserDataTableOperationResults
{
    Sum,
    Average,
    Min,
    Max,
    Count,
    IsNotNUll,
}

public enum ParserDataTableDataRowResults
{
    First,
    Last,
    Index,
}

/// <summary>Converts a variable to another type.</summary>
public class ConvertorAction : BaseAction
{
}

/// <summary>Saves a file on the server.</summary>
public class SaveFileAction : BaseAction
{
    public PelvevanParameter Path { get; set; } = new PelvevanParameter();

    public PelvevanParameter FileName { get; set; } = new PelvevanParameter();

    public PelvevanParameter FileData { get; set; } = new PelvevanParameter();
}

/// <summary>Loads a file from the server.</summary>
public class LoadFileAction : BaseAction
{
    public PelvevanParameter Path { get; set; } = new PelvevanParameter();

    public PelvevanParameter FileName { get; set; } = new PelvevanParameter();

    public PelvevanParameter FileData { get; set; } = new PelvevanParameter();

    /// <summary>The kind of file loaded (its extension).</summary>
    public string LoadingFileType { get; set; }
}
