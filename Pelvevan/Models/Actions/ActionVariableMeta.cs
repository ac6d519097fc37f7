using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Pelvevan.Models.Actions;

/// <summary>
/// Describes one variable that an action receives, declares or hands on: its name, its type and
/// where its value comes from (the source action or the business entity it belongs to).
/// </summary>
public class ActionVariableMeta
{
    public ActionVariableMeta()
    {
    }

    /// <summary>A variable declared by <paramref name="action"/>: its id points back at the action.</summary>
    public ActionVariableMeta(IAction action)
    {
        if (action != null)
        {
            SourceActionId = action.ActionId;
            SourceAction = action.Name;
        }
    }

    /// <summary>A variable declared by <paramref name="action"/> under its fixed <paramref name="localName"/>.</summary>
    public ActionVariableMeta(IAction action, string name, string variable, string localName, ActionVariableTypes type)
        : this(action)
    {
        Name = name;
        Variable = variable;
        LocalName = localName;
        Type = type;
    }

    [XmlAttribute(AttributeName = "id")]
    public string ID { get; set; } = Guid.NewGuid().ToString();

    [XmlAttribute(AttributeName = "name")]
    public string Name { get; set; }

    /// <summary>The fixed name the declaring action gives the variable ("ActionName", "ActionDescription" ...), kept when the user renames it.</summary>
    [XmlAttribute(AttributeName = "localName")]
    public string LocalName { get; set; }

    /// <summary>The name the variable is referred to by in texts ($$name$$); the user's name when set, else the local name.</summary>
    [JsonIgnore]
    public string VariableName => string.IsNullOrEmpty(Name) ? LocalName : Name;

    /// <summary>Marks the return value a caller uses by default.</summary>
    [XmlAttribute(AttributeName = "mainValue")]
    public bool MainValue { get; set; }

    public ActionVariableTypes? Type { get; set; }

    /// <summary>The variable kind the value is read from ("BusinessEntityVariable" ...).</summary>
    [XmlAttribute(AttributeName = "variable")]
    public string Variable { get; set; }

    /// <summary>Where the value comes from, e.g. "BusinessEntity:{action}".</summary>
    [XmlAttribute(AttributeName = "source")]
    public string Source { get; set; }

    [XmlAttribute(AttributeName = "sourceAction")]
    public string SourceAction { get; set; }

    [XmlAttribute(AttributeName = "sourceActionId")]
    public string SourceActionId { get; set; }

    [XmlAttribute(AttributeName = "businessEntityName")]
    public string BusinessEntityName { get; set; }

    [XmlAttribute(AttributeName = "lookupName")]
    public string LookupName { get; set; }

    [XmlAttribute(AttributeName = "description")]
    public string Description { get; set; }

    [XmlAttribute(AttributeName = "isRequired")]
    public bool IsRequired { get; set; }

    /// <summary>The path of the value inside the business entity ("Customer.Address.City").</summary>
    [XmlAttribute(AttributeName = "businessEntityValue")]
    public string BusinessEntityValue { get; set; }

    /// <summary>The file extension when the variable holds a file.</summary>
    [XmlAttribute(AttributeName = "fileType")]
    public string FileType { get; set; }

    /// <summary>Whether the user may rename the variable.</summary>
    [XmlAttribute(AttributeName = "canEditName")]
    public bool CanEditName { get; set; } = true;

    [XmlAttribute(AttributeName = "editMode")]
    public bool EditMode { get; set; }

    /// <summary>How a text value is parsed into the variable's type.</summary>
    [XmlAttribute(AttributeName = "parseMode")]
    public string ParseMode { get; set; }

    /// <summary>Whether variables of this type hold a business entity (and so need a business entity name).</summary>
    public static bool IsBusinessEntityType(ActionVariableTypes type) => type is ActionVariableTypes.BusinessEntity
        or ActionVariableTypes.BusinessEntityList
        or ActionVariableTypes.BusinessEntityMeta
        or ActionVariableTypes.BusinessEntityCollection
        or ActionVariableTypes.BusinessEntityArray
        or ActionVariableTypes.IncomingBusinessEntity
        or ActionVariableTypes.IncomingBusinessEntityList
        or ActionVariableTypes.FormParameter
        or ActionVariableTypes.PARAMETER_BE
        or ActionVariableTypes.PARAMETER_SBEL;

    public override string ToString() => Name;
}
