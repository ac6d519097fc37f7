namespace Pelvevan.Blazor.Editor.Components.General.PelvevanVariable;

/// <summary>
/// The kind of text a dynamic variable editor holds, cascaded as "DynamicVariableType"; it sets
/// the editor's language.
/// </summary>
public enum DynamicVariableTypes
{
    Text,
    Html,
    Json,
    Xml
}
