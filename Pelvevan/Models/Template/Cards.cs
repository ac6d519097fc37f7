using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Pelvevan.Models.EditModel;

namespace Pelvevan.Models.Template;

/// <summary>A part of a business entity card (a property, a button, a text, a container ...).</summary>
public interface ICardControl
{
    /// <summary>The control's id, also its element id in the card editor.</summary>
    Guid ControlId { get; set; }

    /// <summary>The name shown for the control in the card's outline.</summary>
    string GetCardTitle();
}

/// <summary>A card control that holds other controls.</summary>
public interface ICardContainer : ICardControl
{
    List<ICardControl> Controls { get; set; }

    /// <summary>Whether the outline shows the children.</summary>
    bool Expand { get; set; }
}

/// <summary>The common part of the card controls: the id and the style.</summary>
public abstract class BaseCardWithStyle : BaseComponentEditModel, ICardControl
{
    public Guid ControlId { get; set; } = Guid.NewGuid();

    public UiStyleBase Style { get; set; } = new UiStyleBase();

    /// <summary>The type name in words without "Card" ("LinkedListCard" gives "Linked List").</summary>
    public virtual string GetCardTitle()
    {
        var name = GetType().Name;
        if (name.EndsWith("Card", StringComparison.Ordinal) && name.Length > 4)
        {
            name = name[..^4];
        }
        return Regex.Replace(name, "(?<=[a-z0-9])(?=[A-Z])", " ");
    }
}

/// <summary>
/// A card that shows a business entity: its controls (or its HTML content) laid out in a
/// container. Cards are kept in the solution configurations (JSON, with type names for the controls).
/// </summary>
public class BeCard : BaseCardWithStyle, ICardContainer
{
    public string Name { get; set; }

    /// <summary>The name of the business entity the card shows.</summary>
    public string BusinessEntity { get; set; }

    public string BusinessEntityId { get; set; }

    /// <summary>The HTML of the card when it is written by hand ($$variables$$ and &lt;Component-X /&gt; tags).</summary>
    public string HtmlContent { get; set; }

    /// <summary>The text shown while the container has no controls.</summary>
    public string ContainerPlaceHolder { get; set; }

    public List<ICardControl> Controls { get; set; } = new();

    [JsonIgnore]
    public bool Expand { get; set; } = true;

    /// <summary>Whether the card is ticked in a selection list (export, package); not stored.</summary>
    [JsonIgnore]
    public bool IsSelected { get; set; }

    /// <summary>The controller the card was made for, when it belongs to one.</summary>
    public string ControllerName { get; set; }

    /// <summary>The card's id: its control id.</summary>
    [JsonIgnore]
    public string Id => ControlId.ToString();

    public override string GetCardTitle() => string.IsNullOrEmpty(Name) ? "Card" : Name;
}

/// <summary>A button on a card: one of the entity view's own actions, a method or a copy action.</summary>
public class CardButton : BaseCardWithStyle
{
    /// <summary>What a card button does.</summary>
    public enum BeViewButtonMode
    {
        Add,
        Edit,
        Save,
        Cancel,
        Method,
        ExtendedMethod,
        CopyAction,
    }

    /// <summary>The mode's name (see <see cref="BeViewButtonMode"/>).</summary>
    public string Action { get; set; } = nameof(BeViewButtonMode.Edit);

    /// <summary>The name of the method or copy action run, for those modes.</summary>
    public string ActionSource { get; set; }

    /// <summary>Whether the button looks like the entity view's own button (else Text, icons and Style apply).</summary>
    public bool DefaultStyle { get; set; } = true;

    public string Text { get; set; }

    public string BeforeIcon { get; set; }

    public string AfterIcon { get; set; }

    /// <summary>The mode names offered in the editor.</summary>
    public List<string> GetModesList() => Enum.GetNames<BeViewButtonMode>().ToList();

    /// <summary>The mode of <see cref="Action"/>; an unknown name is Edit.</summary>
    public BeViewButtonMode GetButtonMode() =>
        Enum.TryParse<BeViewButtonMode>(Action, true, out var mode) ? mode : BeViewButtonMode.Edit;

    public override string GetCardTitle() => $"Button: {Text ?? Action}";
}

/// <summary>The group of the entity view's buttons: its edit buttons, its methods and its copy actions.</summary>
public class CardEditButtons : BaseCardWithStyle
{
    public bool ShowEditButtons { get; set; } = true;

    public bool ShowMethods { get; set; }

    public bool ShowCopyActions { get; set; }

    public override string GetCardTitle() => "Action buttons";
}

/// <summary>A property of the business entity.</summary>
public class BepCard : BaseCardWithStyle
{
    public override string GetCardTitle() => "Property";
}

/// <summary>A container whose content links to another screen.</summary>
public class LinkContainer : BaseCardWithStyle, ICardContainer
{
    public List<ICardControl> Controls { get; set; } = new();

    [JsonIgnore]
    public bool Expand { get; set; } = true;

    public override string GetCardTitle() => "Link container";
}

/// <summary>A text.</summary>
public class TextCard : BaseCardWithStyle
{
}

/// <summary>A list of the entities linked to this one.</summary>
public class LinkedListCard : BaseCardWithStyle
{
}

/// <summary>The list of one of the controller's sub controllers.</summary>
public class SubControllerCard : BaseCardWithStyle
{
}

/// <summary>An icon.</summary>
public class IconCard : BaseCardWithStyle
{
}

/// <summary>A video player.</summary>
public class VideoCard : BaseCardWithStyle
{
}

/// <summary>An audio player.</summary>
public class AudioCard : BaseCardWithStyle
{
}

/// <summary>A rating (stars).</summary>
public class RatingCard : BaseCardWithStyle
{
}
