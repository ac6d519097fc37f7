using System.Reflection;
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Models;

namespace Pelvevan.Blazor.ExtendedServices;

/// <summary>
/// <see cref="IComponentLoaderService"/> by reflection over the assemblies loaded in the process.
/// A component's properties are its public [Parameter]s; [EditorRequired] ones are required.
/// </summary>
public class ComponentLoaderService : IComponentLoaderService
{
    /// <summary>
    /// Matched case-sensitively against the start of a cascading parameter's type name, so a type
    /// named "PelvevanBusinessEntityOrder" counts and "pelvevanBusinessEntityOrder" does not.
    /// </summary>
    private const string BusinessEntityTypePrefix = "PelvevanBusinessEntity";

    public List<CustomComponentInfo> AvailableComponents { get; private set; } = new();

    public List<CustomComponentInfo> GetEmbeddableComponents()
    {
        var components = FindComponents(includeBusinessEntityBound: false);
        // Only this list, without business-entity-bound components, is kept in
        // AvailableComponents; GetBusinessEntityEmbeddableComponents leaves it unchanged.
        AvailableComponents = components;
        return components;
    }

    public List<CustomComponentInfo> GetBusinessEntityEmbeddableComponents() => FindComponents(includeBusinessEntityBound: true);

    private static List<CustomComponentInfo> FindComponents(bool includeBusinessEntityBound)
    {
        var result = new List<CustomComponentInfo>();
        foreach (var type in EmbeddableTypes())
        {
            if (!includeBusinessEntityBound && NeedsBusinessEntity(type))
                continue;
            result.Add(Describe(type));
        }
        // Ordered by short name, ignoring case. Two components with the same Name from different
        // namespaces are both kept; only FullName tells them apart.
        return result.OrderBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToList();
    }

    private static IEnumerable<Type> EmbeddableTypes()
    {
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            if (assembly.IsDynamic)
                continue;
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // When some types of an assembly fail to load, the ones that did load are still
                // offered; the failed entries come back as null and are dropped.
                types = ex.Types.Where(t => t != null).ToArray();
            }
            foreach (var type in types)
            {
                // A component must be a concrete, non-generic class that is both a Blazor
                // IComponent and marked IEmbbedableComponent.
                if (type.IsClass && !type.IsAbstract && !type.IsGenericTypeDefinition
                    && typeof(IComponent).IsAssignableFrom(type)
                    && typeof(IEmbbedableComponent).IsAssignableFrom(type))
                {
                    yield return type;
                }
            }
        }
    }

    /// <summary>A component with a cascading business entity only works inside a business entity's view.</summary>
    private static bool NeedsBusinessEntity(Type type) =>
        type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Any(p => p.GetCustomAttribute<CascadingParameterAttribute>() != null && p.PropertyType.Name.StartsWith(BusinessEntityTypePrefix, StringComparison.Ordinal));

    private static CustomComponentInfo Describe(Type type)
    {
        var info = new CustomComponentInfo
        {
            Name = type.Name,
            FullName = type.FullName,
            Properties = new List<CustomComponentPropertyInfo>(),
        };
        // Only public [Parameter] properties are listed. NeedsBusinessEntity also looks at
        // non-public ones, because a cascading parameter may be private.
        foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
        {
            if (property.GetCustomAttribute<ParameterAttribute>() == null)
                continue;
            // A Nullable<T> parameter is reported as T, so an int? gives "Int32".
            var propertyType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            info.Properties.Add(new CustomComponentPropertyInfo
            {
                Name = property.Name,
                PropertyTypeName = propertyType.Name,
                Required = property.GetCustomAttribute<EditorRequiredAttribute>() != null,
            });
        }
        return info;
    }
}
