namespace Pelvevan.Blazor.Models;

/// <summary>One parameter of an embeddable component.</summary>
public class CustomComponentPropertyInfo
{
    public string Name { get; set; }

    /// <summary>The CLR type name of the parameter (Int32, String, PelvevanBusinessEntity ...).</summary>
    public string PropertyTypeName { get; set; }

    /// <summary>True when the component cannot work without a value ([EditorRequired]).</summary>
    public bool Required { get; set; }

    /// <summary>For a business entity parameter, the entity it must be; null when any entity will do.</summary>
    public string BusinessEntityType { get; set; }
}
