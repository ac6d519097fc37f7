using System.Xml.Serialization;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Models.PelvevanModels;

/// <summary>
/// A named value handed to an action, a navigation or a call: a constant, a property, a
/// variable ... (<see cref="ParameterType"/>). <see cref="Value"/> holds the text, the property
/// name or the variable id.
/// </summary>
public class PelvevanParameter : BaseEditModel
{
    [XmlAttribute(AttributeName = "name")]
    public string Name { get; set; }

    [XmlAttribute(AttributeName = "value")]
    public string Value { get; set; }

    [XmlAttribute(AttributeName = "parameterType")]
    public PelvevanParameterType ParameterType { get; set; }

    public override string ToString() => $"{Name}={Value}";
}

/// <summary>A list of parameters (kept as a class so the XML and JSON keep a wrapping element).</summary>
public class PelvevanParameters : BaseEditModel
{
    [XmlElement(ElementName = "Parameter")]
    public System.Collections.ObjectModel.ObservableCollection<PelvevanParameter> Parameters { get; set; } = new();
}
