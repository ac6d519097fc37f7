namespace Pelvevan.Blazor.Models;

/// <summary>A component that a solution can embed, as listed by the component loader.</summary>
public class CustomComponentInfo
{
    /// <summary>The class name, shown in the pickers and written as &lt;Component-{Name}&gt;.</summary>
    public string Name { get; set; }

    /// <summary>The full type name, stored as a menu item's target.</summary>
    public string FullName { get; set; }

    public List<CustomComponentPropertyInfo> Properties { get; set; } = new();
}
