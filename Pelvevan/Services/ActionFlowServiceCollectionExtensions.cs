using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Pelvevan.Services;

public static class ActionFlowServiceCollectionExtensions
{
    /// <summary>
    /// Registers the services an action flow reads its data through: the solutions and their
    /// sidecar configurations, the signed-in user, the controllers (lookups) and the actions.
    /// Solutions and users are per circuit (scoped); the others hold no state (singletons).
    /// Registrations made before are kept.
    /// </summary>
    public static IServiceCollection AddActionFlowDataCollection(this IServiceCollection services)
    {
        ArgumentNullException.ThrowIfNull(services);
        services.TryAddScoped<ISolutionService, SolutionService>();
        services.TryAddScoped<IUserService, UserService>();
        services.TryAddSingleton<IControllerService, ControllerService>();
        services.TryAddSingleton<IActionService, ActionService>();
        return services;
    }
}
