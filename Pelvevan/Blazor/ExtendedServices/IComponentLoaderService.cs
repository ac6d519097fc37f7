using Pelvevan.Blazor.Models;

namespace Pelvevan.Blazor.ExtendedServices;

/// <summary>
/// Finds the components that a solution may embed (in a dynamic menu, a card or a grid dashboard):
/// the component classes of the loaded assemblies that implement <see cref="IEmbbedableComponent"/>.
/// </summary>
public interface IComponentLoaderService
{
    /// <summary>The components found by the last <see cref="GetEmbeddableComponents"/>; empty before it.</summary>
    List<CustomComponentInfo> AvailableComponents { get; }

    /// <summary>
    /// The embeddable components that can stand on their own (in a menu): those that need no
    /// business entity cascaded to them. Fills <see cref="AvailableComponents"/>.
    /// </summary>
    List<CustomComponentInfo> GetEmbeddableComponents();

    /// <summary>Every embeddable component, for use inside a business entity's card or grid.</summary>
    List<CustomComponentInfo> GetBusinessEntityEmbeddableComponents();
}
