namespace Pelvevan.Blazor.ExtendedServices;

/// <summary>
/// Marks a component that a solution may embed in its menus, cards and grid dashboards (found by
/// the component loader).
/// </summary>
public interface IEmbbedableComponent
{
    string ComponentName { get; set; }
    string ComponentDescription { get; set; }
}
