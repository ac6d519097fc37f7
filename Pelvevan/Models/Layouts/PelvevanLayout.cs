using Pelvevan.Models.EditModel;

namespace Pelvevan.Models.Layouts;

/// <summary>A section of a page layout.</summary>
public interface ILayoutSection
{
}

/// <summary>The page layouts of the application (kept as JSON by the layout service).</summary>
public class PelvevanLayouts
{
    public List<PelvevanLayout> Layouts { get; set; } = new();
}

/// <summary>A page layout: its name, the list it is shown in and its sections.</summary>
public class PelvevanLayout : BaseEditModel
{
    private Guid _id = Guid.NewGuid();
    private string _name;
    private string _listName;
    private List<ILayoutSection> _sections = new();

    public Guid ID { get => _id; set => SetValue(ref _id, value); }

    public string Name { get => _name; set => SetValue(ref _name, value); }

    public string ListName { get => _listName; set => SetValue(ref _listName, value); }

    public List<ILayoutSection> Sections { get => _sections; set => SetValue(ref _sections, value); }
}
