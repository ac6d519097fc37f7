using System.Security.Claims;
using Bunit;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Solution;
using Pelvevan.Services.EditorServices;
using Xunit;

namespace Pelvevan.Tests;

/// <summary>Tests that load the static PelvevanApplication.Instance (or seed the static central store) run one at a time.</summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public class ApplicationCollection
{
    public const string Name = "PelvevanApplication.Instance";
}

/// <summary>
/// A temp folder of projects holding the application folder "Main": Xml/PelvevanApplication.xml
/// listing one solution, and Xml/{Name}_Solution.xml.
/// </summary>
public sealed class TestApplication : IDisposable
{
    public string Root { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pelvevan-tests-" + Guid.NewGuid().ToString("N"));
    public string Path => System.IO.Path.Combine(Root, "Main");
    public string SolutionName { get; }
    public string SolutionId { get; } = Guid.NewGuid().ToString();
    public string XmlFolder => System.IO.Path.Combine(Path, "Xml");
    public string ApplicationFile => System.IO.Path.Combine(XmlFolder, "PelvevanApplication.xml");
    public string SolutionFile => System.IO.Path.Combine(XmlFolder, SolutionName + "_Solution.xml");

    public TestApplication(string solutionName = "Sales", Action<SASolutionEditModel> entry = null, Action<PelvevanSolutionEditModel> solution = null)
    {
        SolutionName = solutionName;
        var application = new PelvevanApplicationEditModel { Version = "1.0" };
        AddSolution(application, XmlFolder, solutionName, SolutionId, entry, solution);
        File.WriteAllText(ApplicationFile, EditorService.MySerializer<PelvevanApplicationEditModel>.Serialize(application));
    }

    /// <summary>Adds a solution of that name to this application's file (and writes its solution file); returns its id.</summary>
    public string AddSolution(string name, Action<PelvevanSolutionEditModel> solution = null)
    {
        var application = EditorService.MySerializer<PelvevanApplicationEditModel>.Deserialize(File.ReadAllText(ApplicationFile));
        var id = Guid.NewGuid().ToString();
        AddSolution(application, XmlFolder, name, id, null, solution);
        File.WriteAllText(ApplicationFile, EditorService.MySerializer<PelvevanApplicationEditModel>.Serialize(application));
        return id;
    }

    /// <summary>Another project beside "Main": {Root}/{name} with one solution of its own; returns its folder.</summary>
    public string AddProject(string name, string solutionName)
    {
        var xml = System.IO.Path.Combine(Root, name, "Xml");
        var application = new PelvevanApplicationEditModel { Version = "1.0" };
        AddSolution(application, xml, solutionName, Guid.NewGuid().ToString(), null, null);
        File.WriteAllText(System.IO.Path.Combine(xml, "PelvevanApplication.xml"), EditorService.MySerializer<PelvevanApplicationEditModel>.Serialize(application));
        return System.IO.Path.Combine(Root, name);
    }

    private static void AddSolution(PelvevanApplicationEditModel application, string xmlFolder, string name, string id, Action<SASolutionEditModel> entry, Action<PelvevanSolutionEditModel> solution)
    {
        Directory.CreateDirectory(xmlFolder);
        var sa = new SASolutionEditModel { Name = name, SolutionID = id, Active = true, PelvevanBusinessControllerConfigurationFile = name + "_Solution.xml" };
        entry?.Invoke(sa);
        application.Solutions.Solution.Add(sa);

        var model = new PelvevanSolutionEditModel
        {
            BaseEntities = new BaseEntitiesSection(), BusinessEntities = new BusinessEntitiesSection(),
            BusinessEntityLists = new BusinessEntityListsSection(), PelvevanBusinessEntities = new PelvevanBusinessEntitiesSection(),
            BusinessControllers = new BusinessControllersSection(), LookUps = new LookUpsSection(),
        };
        solution?.Invoke(model);
        File.WriteAllText(System.IO.Path.Combine(xmlFolder, sa.PelvevanBusinessControllerConfigurationFile), EditorService.MySerializer<PelvevanSolutionEditModel>.Serialize(model));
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
    /// The host builder as the program joins it: <c>builder.AddFullPelvevanBlazor(path)</c>
    /// (src/Startup.cs) on the given settings. Loads the application (PelvevanApplication.Instance)
    /// and seeds the central store from "Central".
    /// </summary>
    public static WebApplicationBuilder Join(string path, IDictionary<string, string> settings = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = path, EnvironmentName = "Production" });
        builder.Configuration.AddInMemoryCollection(settings ?? new Dictionary<string, string>());
        builder.AddFullPelvevanBlazor(path);
        return builder;
    }

    /// <summary>The program's services on this application.</summary>
    public IServiceProvider BuildServices(IDictionary<string, string> settings = null) => Join(Path, settings).Build().Services;

    public PelvevanSolution Solution => PelvevanApplication.Instance.Solutions.Single(x => x.Configuration.Name == SolutionName);

    public void Dispose()
    {
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}

/// <summary>
/// Tests that render components on the program's services (<see cref="BunitContextExtensions.AddProgramServices"/>)
/// over their own <see cref="TestApplication"/>; both are disposed after each test.
/// </summary>
public abstract class ProgramServicesTests : IDisposable
{
    protected readonly TestApplication app;
    protected readonly BunitContext context = new();

    protected ProgramServicesTests(TestApplication app)
    {
        this.app = app;
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.AddProgramServices(app.Path);
    }

    public void Dispose()
    {
        context.Dispose();
        app.Dispose();
    }

    protected T Get<T>() => context.Services.GetRequiredService<T>();

    /// <summary>A user in the solution's role, as the editor's solution pages ask for.</summary>
    protected Task<AuthenticationState> SolutionUser
        => Task.FromResult(new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Role, app.SolutionName) }, "test"))));
}

public static class BunitContextExtensions
{
    /// <summary>
    /// Gives the bUnit context the program's services (<see cref="TestApplication.Join"/>) on the
    /// folder <paramref name="path"/>. They are added after bUnit's own, so they win over bUnit's
    /// placeholders (authorization); bUnit keeps its NavigationManager and JS runtime.
    /// </summary>
    public static void AddProgramServices(this BunitContext context, string path, IDictionary<string, string> settings = null)
    {
        foreach (var descriptor in TestApplication.Join(path, settings).Services)
        {
            context.Services.Add(descriptor);
        }
    }
}
