using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Application;
using Pelvevan.Blazor;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Xunit;

namespace Pelvevan.Tests;

/// <summary>Tests that load the static PelvevanApplication.Instance (or seed the static central store) run one at a time.</summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public class ApplicationCollection
{
    public const string Name = "PelvevanApplication.Instance";
}

/// <summary>A temp application folder: Xml/PelvevanApplication.xml listing one solution, and Xml/{Name}_Solution.xml.</summary>
public sealed class TestApplication : IDisposable
{
    public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pelvevan-tests-" + Guid.NewGuid().ToString("N"));
    public string SolutionName { get; }
    public string SolutionId { get; } = Guid.NewGuid().ToString();
    public string XmlFolder => System.IO.Path.Combine(Path, "Xml");
    public string ApplicationFile => System.IO.Path.Combine(XmlFolder, "PelvevanApplication.xml");
    public string SolutionFile => System.IO.Path.Combine(XmlFolder, SolutionName + "_Solution.xml");

    public TestApplication(string solutionName = "Sales", Action<SASolutionEditModel> entry = null, Action<PelvevanSolutionEditModel> solution = null)
    {
        SolutionName = solutionName;
        Directory.CreateDirectory(XmlFolder);
        var application = new PelvevanApplicationEditModel { Version = "1.0" };
        var sa = new SASolutionEditModel { Name = solutionName, SolutionID = SolutionId, Active = true, PelvevanBusinessControllerConfigurationFile = solutionName + "_Solution.xml" };
        entry?.Invoke(sa);
        application.Solutions.Solution.Add(sa);
        File.WriteAllText(ApplicationFile, EditorService.MySerializer<PelvevanApplicationEditModel>.Serialize(application));

        var model = new PelvevanSolutionEditModel
        {
            BaseEntities = new BaseEntitiesSection(), BusinessEntities = new BusinessEntitiesSection(),
            BusinessEntityLists = new BusinessEntityListsSection(), PelvevanBusinessEntities = new PelvevanBusinessEntitiesSection(),
            BusinessControllers = new BusinessControllersSection(), LookUps = new LookUpsSection(),
        };
        solution?.Invoke(model);
        File.WriteAllText(SolutionFile, EditorService.MySerializer<PelvevanSolutionEditModel>.Serialize(model));
    }

    /// <summary>A base entity with a primary key "Id" and a "Country" property whose input uses the lookup "Countries".</summary>
    public static BaseEntityEditModel Customer()
    {
        var be = new BaseEntityEditModel { Name = "Customer", BusinessObjectName = "dbo.Customer", Properties = new Properties() };
        be.Properties.Property.Add(new Property { BaseEntityPropertyName = "Id", DataType = "int", PrimaryKey = true, Label = new Label { LabelText = "Id" } });
        be.Properties.Property.Add(new Property { BaseEntityPropertyName = "Country", DataType = "string", Label = new Label { LabelText = "Country" }, Input = new Input { LookupName = "Countries" } });
        return be;
    }

    /// <summary>
    /// The services as the program joins them: the editor's AddFullPelvevanBlazor when it is in the
    /// build, else the platform's AddPelvevanBlazor plus the editor registrations of src/Startup.cs
    /// that these tests use. Loads the application (PelvevanApplication.Instance).
    /// </summary>
    public IServiceProvider BuildServices(IDictionary<string, string> settings = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = Path, EnvironmentName = "Production" });
        builder.Configuration.AddInMemoryCollection(settings ?? new Dictionary<string, string>());
        var full = typeof(CleanUpService).Assembly.GetType("Pelvevan.Blazor.Editor.Startup")?.GetMethod("AddFullPelvevanBlazor");
        if (full != null)
        {
            full.Invoke(null, new object[] { builder, Path });
        }
        else
        {
            builder.AddPelvevanBlazor(Path);
            var s = builder.Services;
            s.AddActionFlowDataCollection();
            s.AddSingleton<IEditorAppState>(_ => DispatchProxy.Create<IEditorAppState, NullProxy>());
            s.AddSingleton<IEditorService, EditorService>();
            s.AddSingleton<ISearchEditService, SearchEditServiceDev>();
            s.AddSingleton<IBaseEntityEditService, BaseEntityEditService>();
            s.AddSingleton<IBusinessEntityEditService, BusinessEntityEditService>();
            s.AddSingleton<IBusinessEntityListEditService, BusinessEntityListEditService>();
            s.AddSingleton<IPelvevanControllerEditService, PelvevanControllerEditService>();
            s.AddSingleton<ILookupEditService, LookupEditService>();
            s.AddSingleton<IPelvevanBusinessEntityEditService, PelvevanBusinessEntityEditService>();
            s.AddSingleton<IBasementCallEditService, BasementCallEditService>();
            s.AddSingleton<ICleanUpService, CleanUpService>();
        }
        return builder.Build().Services;
    }

    /// <summary>Stands in for the editor's AppState while src/Data/AppState.cs is out of the build: does nothing.</summary>
    public class NullProxy : DispatchProxy
    {
        protected override object Invoke(MethodInfo targetMethod, object[] args)
            => targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
    }

    public PelvevanSolution Solution => PelvevanApplication.Instance.Solutions.Single(x => x.Configuration.Name == SolutionName);

    public void Dispose()
    {
        try { Directory.Delete(Path, true); } catch (IOException) { }
    }
}
