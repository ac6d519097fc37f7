using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BusinessEntity;

namespace Pelvevan.Models.PelvevanMenus;

/// <summary>Something that holds menu items: a menu, or a menu item with sub items.</summary>
public interface IPelvevanMenuItemContainer
{
    ObservableCollection<PelvevanMenuItem> Items { get; set; }
}

/// <summary>The dynamic menus of a solution's building.</summary>
public class PelvevanDynamicMenus : BaseEditModel
{
    private ObservableCollection<PelvevanDynamicMenu> _menus = new();

    public PelvevanDynamicMenus()
    {
        _menus.CollectionChanged += ObservableCollectionChanged;
    }

    [XmlElement(ElementName = "DynamicMenu")]
    public ObservableCollection<PelvevanDynamicMenu> Menus
    {
        get => _menus;
        set => SetObservableCollection(ref _menus, value, ObservableCollectionChanged);
    }
}

/// <summary>
/// A menu of the solution: a menu bar, an accordion or the user menu (<see cref="Type"/>), with
/// its items. A method may decide whether it shows.
/// </summary>
public class PelvevanDynamicMenu : BaseEditModel, IPelvevanMenuItemContainer
{
    private Guid _id;
    private string _name;
    private string _type;
    private string _visibility = "true";
    private bool _openOnClick;
    private string _styleClass;
    private string _width;
    private MethodCallerAction _visibilityMethodAction;
    private ObservableCollection<PelvevanMenuItem> _items = new();

    public PelvevanDynamicMenu()
    {
        _items.CollectionChanged += ObservableCollectionChanged;
    }

    /// <summary>A new menu: a fresh id and the menu bar type.</summary>
    public PelvevanDynamicMenu(bool isNew) : this()
    {
        if (isNew)
        {
            _id = Guid.NewGuid();
            _type = "MenuBar";
        }
    }

    [XmlAttribute(AttributeName = "id")]
    public Guid Id { get => _id; set => SetValue(ref _id, value); }

    [Required]
    [XmlAttribute(AttributeName = "name")]
    public string Name { get => _name; set => SetValue(ref _name, value); }

    /// <summary>"MenuBar", "Accordion" or "UserMenu".</summary>
    [XmlAttribute(AttributeName = "type")]
    public string Type { get => _type; set => SetValue(ref _type, value); }

    /// <summary>"true", "false", or decided by <see cref="VisibilityMethodAction"/>.</summary>
    [XmlAttribute(AttributeName = "visibility")]
    public string Visibility { get => _visibility; set => SetValue(ref _visibility, value); }

    /// <summary>Whether sub menus open on a click instead of on hover.</summary>
    [XmlAttribute(AttributeName = "openOnClick")]
    public bool OpenOnClick { get => _openOnClick; set => SetValue(ref _openOnClick, value); }

    /// <summary>Extra CSS classes of the menu.</summary>
    [XmlAttribute(AttributeName = "styleClass")]
    public string StyleClass { get => _styleClass; set => SetValue(ref _styleClass, value); }

    /// <summary>The CSS width of the menu (e.g. "250px").</summary>
    [XmlAttribute(AttributeName = "width")]
    public string Width { get => _width; set => SetValue(ref _width, value); }

    [XmlElement(ElementName = "VisibilityMethodAction")]
    public MethodCallerAction VisibilityMethodAction { get => _visibilityMethodAction; set => SetValue(ref _visibilityMethodAction, value); }

    [XmlElement(ElementName = "MenuItem")]
    public ObservableCollection<PelvevanMenuItem> Items
    {
        get => _items;
        set => SetObservableCollection(ref _items, value, ObservableCollectionChanged);
    }

    /// <summary>The kinds of menu item (the values of <see cref="PelvevanMenuItem.Type"/>).</summary>
    public static List<string> GetMenuItemTypeList() => new()
    {
        "MainMenuItem",
        "Link",
        "Controller",
        "SingleItem",
        "ListOfItems",
        "CustomComponent",
        "UserProfile",
        "ThemeSelector",
        "Logout",
        "Seperator",
    };

    /// <summary>A deep copy with the same ids, without a change tracker (a snapshot to restore).</summary>
    public PelvevanDynamicMenu Clone() => MenuCopy.Copy(this);
}

/// <summary>
/// An item of a dynamic menu: a link, a controller screen, a component, a separator ... (see
/// <see cref="PelvevanDynamicMenu.GetMenuItemTypeList"/>), with its sub items. <see cref="Enable"/>
/// and <see cref="Visibility"/> are "true", "false" or decided by a method
/// (<see cref="EnableMethodAction"/>, <see cref="VisibilityMethodAction"/>). A new item is named
/// "New Item" (the editor numbers it when the name is taken).
/// </summary>
public class PelvevanMenuItem : BaseEditModel, IPelvevanMenuItemContainer
{
    private Guid _id = Guid.NewGuid();
    private string _name = "New Item";
    private string _text;
    private string _type;
    private string _target;
    private string _targetType;
    private string _icon;
    private string _style;
    private string _enable = "true";
    private string _visibility = "true";
    private bool _expanded;
    private bool _openOnClick;
    private bool _inheritStyle = true;
    private MethodCallerAction _enableMethodAction;
    private MethodCallerAction _visibilityMethodAction;
    private ObservableCollection<PelvevanMenuItem> _items = new();
    private ObservableCollection<Parameter> _parameters = new();

    public PelvevanMenuItem()
    {
        _items.CollectionChanged += ObservableCollectionChanged;
        _parameters.CollectionChanged += ObservableCollectionChanged;
    }

    [XmlAttribute(AttributeName = "id")]
    public Guid Id { get => _id; set => SetValue(ref _id, value); }

    [XmlAttribute(AttributeName = "name")]
    public string Name { get => _name; set => SetValue(ref _name, value); }

    [XmlAttribute(AttributeName = "text")]
    public string Text { get => _text; set => SetValue(ref _text, value); }

    [XmlAttribute(AttributeName = "type")]
    public string Type { get => _type; set => SetValue(ref _type, value); }

    /// <summary>The url, controller, business entity list or component the item opens.</summary>
    [XmlAttribute(AttributeName = "target")]
    public string Target { get => _target; set => SetValue(ref _target, value); }

    /// <summary>The window it opens in ("_self", "_blank").</summary>
    [XmlAttribute(AttributeName = "targetType")]
    public string TargetType { get => _targetType; set => SetValue(ref _targetType, value); }

    [XmlAttribute(AttributeName = "icon")]
    public string Icon { get => _icon; set => SetValue(ref _icon, value); }

    [XmlAttribute(AttributeName = "style")]
    public string Style { get => _style; set => SetValue(ref _style, value); }

    [XmlAttribute(AttributeName = "enable")]
    public string Enable { get => _enable; set => SetValue(ref _enable, value); }

    [XmlAttribute(AttributeName = "visibility")]
    public string Visibility { get => _visibility; set => SetValue(ref _visibility, value); }

    [XmlAttribute(AttributeName = "expanded")]
    public bool Expanded { get => _expanded; set => SetValue(ref _expanded, value); }

    [XmlAttribute(AttributeName = "openOnClick")]
    public bool OpenOnClick { get => _openOnClick; set => SetValue(ref _openOnClick, value); }

    [XmlAttribute(AttributeName = "inheritStyle")]
    public bool InheritStyle { get => _inheritStyle; set => SetValue(ref _inheritStyle, value); }

    [XmlElement(ElementName = "EnableMethodAction")]
    public MethodCallerAction EnableMethodAction { get => _enableMethodAction; set => SetValue(ref _enableMethodAction, value); }

    [XmlElement(ElementName = "VisibilityMethodAction")]
    public MethodCallerAction VisibilityMethodAction { get => _visibilityMethodAction; set => SetValue(ref _visibilityMethodAction, value); }

    [XmlElement(ElementName = "MenuItem")]
    public ObservableCollection<PelvevanMenuItem> Items
    {
        get => _items;
        set => SetObservableCollection(ref _items, value, ObservableCollectionChanged);
    }

    /// <summary>The values handed to the target (e.g. the id of the item a controller opens).</summary>
    [XmlElement(ElementName = "Parameter")]
    public ObservableCollection<Parameter> Parameters
    {
        get => _parameters;
        set => SetObservableCollection(ref _parameters, value, ObservableCollectionChanged);
    }

    /// <summary>A deep copy with new ids (for itself and its sub items), without a change tracker.</summary>
    public PelvevanMenuItem Clone()
    {
        var copy = MenuCopy.Copy(this);
        RenewIds(copy);
        return copy;
    }

    private static void RenewIds(PelvevanMenuItem item)
    {
        item.Id = Guid.NewGuid();
        foreach (var child in item.Items)
        {
            RenewIds(child);
        }
    }
}

/// <summary>Deep copies of menus through JSON (the change tracker is not part of the JSON).</summary>
internal static class MenuCopy
{
    private static readonly JsonSerializerSettings Settings = new()
    {
        TypeNameHandling = TypeNameHandling.Auto,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
    };

    public static T Copy<T>(T value) =>
        JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, typeof(T), Settings), Settings);
}
