using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Buildings;
using Pelvevan.Models.Template;

namespace Pelvevan.Models;

/// <summary>
/// A solution's configurations kept beside its XML file as JSON: the action flows, the business
/// entity cards, the grid layouts (business entity and user dashboards), the custom stylings and
/// the building (with the dynamic menus). Changes are recorded by the attached change tracker;
/// the lists are observable so that adding or removing an item counts as a change.
/// </summary>
public class SolutionConfigurations : BaseEditModel
{
    private ObservableCollection<IAction> _actions = new();
    private ObservableCollection<BeCard> _businessEntityCards = new();
    private ObservableCollection<GridLayoutModel> _businessEntityGridLayouts = new();
    private ObservableCollection<GridLayoutModel> _userDashboardLayouts = new();
    private ObservableCollection<CustomStylingModel> _customStylings = new();
    // A solution starts with an empty building (reception, index buttons, dynamic menus): the
    // editor's building pages add to these without creating them. A file that holds a building
    // fills this one in.
    private BuildingEditModel _building = new()
    {
        Reception = new Reception(),
        IndexButtons = new IndexButtons(),
        DynamicMenus = new Pelvevan.Models.PelvevanMenus.PelvevanDynamicMenus(),
    };

    public SolutionConfigurations()
    {
        _actions.CollectionChanged += ObservableCollectionChanged;
        _businessEntityCards.CollectionChanged += ObservableCollectionChanged;
        _businessEntityGridLayouts.CollectionChanged += ObservableCollectionChanged;
        _userDashboardLayouts.CollectionChanged += ObservableCollectionChanged;
        _customStylings.CollectionChanged += ObservableCollectionChanged;
    }

    public ObservableCollection<IAction> Actions
    {
        get => _actions;
        set => SetObservableCollection(ref _actions, value, ObservableCollectionChanged);
    }

    public ObservableCollection<BeCard> BusinessEntityCards
    {
        get => _businessEntityCards;
        set => SetObservableCollection(ref _businessEntityCards, value, ObservableCollectionChanged);
    }

    public ObservableCollection<GridLayoutModel> BusinessEntityGridLayouts
    {
        get => _businessEntityGridLayouts;
        set => SetObservableCollection(ref _businessEntityGridLayouts, value, ObservableCollectionChanged);
    }

    public ObservableCollection<GridLayoutModel> UserDashboardLayouts
    {
        get => _userDashboardLayouts;
        set => SetObservableCollection(ref _userDashboardLayouts, value, ObservableCollectionChanged);
    }

    public ObservableCollection<CustomStylingModel> CustomStylings
    {
        get => _customStylings;
        set => SetObservableCollection(ref _customStylings, value, ObservableCollectionChanged);
    }

    public BuildingEditModel Building
    {
        get => _building;
        set => SetValue(ref _building, value);
    }
}
