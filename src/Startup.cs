/*
 * Extends a WebApplicationBuilder with the full editor setup. It resolves a base path and runs the
 * base Pelvevan Blazor registration, then adds Brism and the action flow data collection. Next it
 * checks PelvevanApplication.Instance for errors, and only with none recorded does it register the
 * editor's services with singleton, transient and scoped lifetimes. Last, it binds two option
 * types to configuration sections.
 */
using System.Reflection;
using Brism;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Pluralize.NET;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Blazor.Editor.Components.General.FileManagement;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Configuration;
using Pelvevan.Models;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Models.NewSolutionInputModels;
using Pelvevan.Models.ViewModels;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor;

public static class Startup
{
    /// <summary>
    /// Builds a new two-element array on each read, holding this editor assembly and the assembly
    /// of the base Pelvevan.Blazor Startup type.
    /// </summary>
    public static Assembly[] PelvevanEssenceAndEditorAssembly => new[] {typeof(Startup).Assembly, typeof(Pelvevan.Blazor.Startup).Assembly};

    /// <summary>
    /// Extension method, so callers write builder.AddFullPelvevanBlazor(); passing no basePath uses
    /// the default null.
    /// </summary>
    public static void AddFullPelvevanBlazor(this WebApplicationBuilder builder, string basePath = null)
    {
        // A null, empty or whitespace-only value such as "  " falls back to the host's
        // ContentRootPath; any other value is used as given.
        basePath = string.IsNullOrWhiteSpace(basePath) ? builder.Environment.ContentRootPath : basePath;

        // The base Pelvevan Blazor registration runs first with the resolved path, so everything
        // below builds on it and on the application instance it sets up.
        builder.AddPelvevanBlazor(basePath);

        //DI for Brism
        builder.Services.AddBrism();

        // Added outside the error check, so it is registered even when the editor services below
        // are skipped.
        builder.Services.AddActionFlowDataCollection();

        // Editor services are registered only when the host application reports no errors;
        // otherwise the editor components cannot resolve them and the app runs with the base
        // Pelvevan Blazor services alone.
        if (PelvevanApplication.Instance.Errors.Count is 0)
        {
            // Singletons are created once and shared by every scope for the application's
            // lifetime, so any state they hold is common to all users.
            builder.Services.AddSingleton<IEditorAppState, AppState>();
            builder.Services.AddSingleton<IAppUriUpdate, AppUriUpdate>();

            // Transient registrations give a new instance on each resolution.
            builder.Services.AddTransient<IConfigurationMaintenance, ConfigurationMaintenance>();
            builder.Services.AddTransient<IOledbService, OledbService>();
            builder.Services.AddTransient<IODataService, ODataService>();

            builder.Services.AddSingleton<IEditorService, EditorService>();

            // The search edit interface is bound to the SearchEditServiceDev implementation.
            builder.Services.AddSingleton<ISearchEditService, SearchEditServiceDev>();
            builder.Services.AddSingleton<IUISearchService, UISearchService>();

            builder.Services.AddSingleton<IBaseEntityEditService, BaseEntityEditService>();
            builder.Services.AddSingleton<IBusinessEntityEditService, BusinessEntityEditService>();
            builder.Services.AddSingleton<IBusinessEntityListEditService, BusinessEntityListEditService>();
            builder.Services.AddSingleton<IPelvevanControllerEditService, PelvevanControllerEditService>();
            builder.Services.AddSingleton<IConfigurationEditService, ConfigurationEditService>();
            builder.Services.AddSingleton<ILookupEditService, LookupEditService>();
            builder.Services.AddSingleton<IPelvevanBusinessEntityEditService, PelvevanBusinessEntityEditService>();
            builder.Services.AddSingleton<IBasementCallEditService, BasementCallEditService>();


            builder.Services.AddSingleton<ICleanUpService, CleanUpService>();
            builder.Services.AddSingleton<IDataTypeService, DataTypeService>();

            // Scoped services get one instance per DI scope, shared by everything resolved within
            // that scope.
            builder.Services.AddScoped<INewSolutionService, NewSolutionService>();
            builder.Services.AddScoped<ICardEditorService, CardEditorService>();

            builder.Services.AddScoped<IGeneratorModelFactory, GeneratorModelFactory>();

            builder.Services.AddScoped<IUiStyleState, UiStyleState>();

            builder.Services.AddScoped<IMarketService, MarketService>();

            builder.Services.AddScoped<IEntityDependencyService, EntityDependencyService>();
            // Registered as a singleton among scoped services; it must not take scoped
            // dependencies, since a singleton would hold one past its scope.
            builder.Services.AddSingleton<IGGenerator, GGenerator>();

            builder.Services.AddScoped<IProjectTransportHandler, ProjectTransportHandler>();

            builder.Services.AddScoped<IDomainService, DomainService>();

            builder.Services.AddScoped<IFileManagementService, FileManagementService>();

            builder.Services.AddScoped<IPackageService, PackageService>();

            // Registered as its own concrete type, so consumers inject NewSolutionInputModel
            // directly and share one instance within a scope.
            builder.Services.AddScoped<NewSolutionInputModel>();

            builder.Services.AddScoped<IBaseModelDataStorageService, BaseModelDataStorageService>();

            builder.Services.AddScoped<IActionSearchService, ActionSearchService>();

            builder.Services.AddScoped<IActionEditService, ActionEditService>();

            // IPluralize and Pluralizer come from the Pluralize.NET library.
            builder.Services.AddScoped<IPluralize, Pluralizer>();

            // nameof ties the section name to the class name, so renaming the class changes which
            // configuration section is read.
            builder.Services.AddOptions<BasementCallsMetaDataConfiguration>()
                .BindConfiguration(nameof(BasementCallsMetaDataConfiguration));

            // Here the section name differs from the type, so SolutionVariables is filled from the
            // "EnvironmentVariables" section and read through IOptions<SolutionVariables>.
            builder.Services.AddOptions<SolutionVariables>()
                .BindConfiguration("EnvironmentVariables");

            builder.Services.AddScoped<IActionTemplateService, ActionTemplateService>();

            builder.Services.AddScoped<IActionsValidationHandler, ActionsValidationHandler>();    
        }
    }
}
