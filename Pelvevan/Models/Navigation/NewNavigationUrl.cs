using System.Xml.Serialization;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.PelvevanModels;

namespace Pelvevan.Models.Navigation;

/// <summary>
/// A link to a screen: a controller (<see cref="Source"/>) with the id of the item to show
/// (<see cref="ControllerParameter"/>), or a plain path; plus query, path and business entity
/// parameters, and the window it opens in (<see cref="Target"/>).
/// </summary>
public class NewNavigationUrl : BaseEditModel
{
    /// <summary>The name of the controller navigated to; empty for a plain path.</summary>
    [XmlAttribute(AttributeName = "source")]
    public string Source { get; set; }

    /// <summary>The window: "_self", "_blank" ...</summary>
    [XmlAttribute(AttributeName = "target")]
    public string Target { get; set; }

    /// <summary>The id of the item the controller opens.</summary>
    public PelvevanParameter ControllerParameter { get; set; } = new PelvevanParameter();

    /// <summary>The query string parameters.</summary>
    public PelvevanParameters Parameters { get; set; } = new PelvevanParameters();

    /// <summary>The parts of the path.</summary>
    public PelvevanParameters PathParameters { get; set; } = new PelvevanParameters();

    /// <summary>Values given to the business entity of the screen opened.</summary>
    public PelvevanParameters BusinessEntityParameters { get; set; } = new PelvevanParameters();
}
