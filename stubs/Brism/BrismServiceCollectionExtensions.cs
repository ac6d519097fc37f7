// Stand-in for Brism's service registration, made for this project (no registry serves Brism here).
// CodeBlock needs no service, so there is nothing to register.
using Microsoft.Extensions.DependencyInjection;

namespace Brism;

public static class BrismServiceCollectionExtensions
{
    public static IServiceCollection AddBrism(this IServiceCollection services)
    {
        ArgumentNullException.ThrowIfNull(services);
        return services;
    }
}
