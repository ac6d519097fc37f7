using Blazored.Toast;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Newtonsoft.Json;
using Pelvevan.Application;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Blazor.Models;
using Pelvevan.Blazor.Users;
using Pelvevan.BusinessControllers;
using Pelvevan.Central;
using Pelvevan.Services;
using Pelvevan.Services.Authorizations;
using Pelvevan.Services.EditorServices;
using Syncfusion.Blazor.Popups;

namespace Pelvevan.Blazor;

/// <summary>
/// Joins the platform's Blazor layer to a host: loads the application and registers the
/// platform's services.
/// </summary>
public static class Startup
{
    /// <summary>The configuration section the central sign-in registry is seeded from.</summary>
    public const string CentralSectionName = "Central";

    /// <summary>The file in the application folder that keeps what the editor registers in the central sign-in registry.</summary>
    public const string CentralFileName = "Central.json";

    /// <summary>
    /// Loads <see cref="PelvevanApplication.Instance"/> from <paramref name="basePath"/> (the
    /// folder holding Xml/PelvevanApplication.xml; the host's content root when empty), seeds the
    /// central sign-in registry from the "Central" settings and reads what it registered before
    /// from <see cref="CentralFileName"/> in that folder, and registers:
    /// <list type="bullet">
    /// <item>the platform's services (solutions, users, controllers, actions, layouts, resources,
    /// copy actions, outgoing authorization, the central registry's facade factory);</item>
    /// <item>the Blazor-layer services: <see cref="IPelvevanJsHandler"/>, <see cref="IAppState"/>,
    /// <see cref="UserPreferences"/>, <see cref="IPelvevanCookieService"/>,
    /// <see cref="IComponentLoaderService"/>, <see cref="IInteractiveAuthorizationOperations"/>;</item>
    /// <item>Blazored.Toast and Syncfusion's <see cref="SfDialogService"/> (scoped);</item>
    /// <item>authorization with the cascading authentication state and
    /// <see cref="PelvevanAuthenticationStateProvider"/> as the AuthenticationStateProvider;</item>
    /// <item>the Newtonsoft <see cref="JsonSerializerSettings"/> (a new instance per resolve).</item>
    /// </list>
    /// </summary>
    public static WebApplicationBuilder AddPelvevanBlazor(this WebApplicationBuilder builder, string basePath)
    {
        ArgumentNullException.ThrowIfNull(builder);
        basePath = string.IsNullOrWhiteSpace(basePath) ? builder.Environment.ContentRootPath : basePath;

        PelvevanApplication.Load(basePath);
        CentralStore.Current.Seed(builder.Configuration.GetSection(CentralSectionName));
        CentralStore.Current.Open(Path.Combine(basePath, CentralFileName));

        AddPelvevanBlazorServices(builder.Services);
        return builder;
    }

    /// <summary>The registrations of <see cref="AddPelvevanBlazor"/> (without loading anything).</summary>
    public static IServiceCollection AddPelvevanBlazorServices(this IServiceCollection services)
    {
        // Newtonsoft settings for deep copies and package files. Callers change the instance they
        // get (TypeNameHandling ...), so each resolve gets its own.
        services.AddTransient(_ => new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        // The platform's services. Solutions and users are per circuit (they read the address
        // and the signed-in user).
        services.TryAddSingleton<IAccessControllerNewFacadeFactory, AccessControllerNewFacadeFactory>();
        services.TryAddScoped<ISolutionService, SolutionService>();
        services.TryAddScoped<IUserService, UserService>();
        services.TryAddScoped<IControllerService, ControllerService>();
        services.TryAddScoped<IActionService, ActionService>();
        services.TryAddScoped<ILayoutService, LayoutService>();
        services.TryAddScoped<IResourceService, ResourceService>();
        services.TryAddSingleton<ICopyActionEditService, CopyActionEditService>();
        services.TryAddScoped<OutgoingAuthorizationService>();

        // The Blazor layer's services.
        services.TryAddScoped<IPelvevanJsHandler, PelvevanJsHandler>();
        services.TryAddScoped<IAppState, AppState>();
        services.TryAddScoped<UserPreferences>();
        services.TryAddSingleton<IPelvevanCookieService, PelvevanCookieService>();
        services.TryAddSingleton<IComponentLoaderService, ComponentLoaderService>();
        services.TryAddScoped<IInteractiveAuthorizationOperations, InteractiveAuthorizationOperations>();

        // UI libraries.
        services.AddBlazoredToast();
        services.TryAddScoped<SfDialogService>();

        // Authentication: users sign in against the central registry (Login); the sign-in is kept
        // in a cookie written at /_pelvevan/signin, and AuthorizeView reads the roles the
        // registry gives. A page with [Authorize] sends an anonymous visitor to the site's root
        // (whose layout shows the Login) with a ReturnUrl.
        services.AddDataProtection();
        services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme)
            .AddCookie(CookieAuthenticationDefaults.AuthenticationScheme, options =>
            {
                options.LoginPath = "/";
                options.AccessDeniedPath = "/";
                options.Cookie.Name = "Pelvevan.SignIn";
                options.Cookie.HttpOnly = true;
                options.Cookie.SameSite = SameSiteMode.Lax;
                options.SlidingExpiration = true;
            });
        services.AddAuthorizationCore();
        services.AddCascadingAuthenticationState();
        services.TryAddSingleton<PelvevanSignInTickets>();
        services.TryAddEnumerable(ServiceDescriptor.Transient<IStartupFilter, PelvevanSignInStartupFilter>());
        services.TryAddScoped<PelvevanAuthenticationStateProvider>();
        // Not TryAdd: this provider replaces the host's default (ServerAuthenticationStateProvider)
        // whichever is registered first.
        services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<PelvevanAuthenticationStateProvider>());

        return services;
    }

    /// <summary>
    /// Loads the application again: from <paramref name="path"/> when given (switching to another
    /// application folder), else from the folder loaded last. Everything that reads
    /// <see cref="PelvevanApplication.Instance"/> afterwards sees the new one.
    /// </summary>
    public static PelvevanApplication RestartPelvevanApplication(string path = null)
    {
        return PelvevanApplication.Load(string.IsNullOrWhiteSpace(path) ? null : path);
    }
}
