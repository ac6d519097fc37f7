/*
 * Runs the editor services against a loaded solution. xUnit makes a new instance of the class for
 * each test, so each test gets its own TestApplication and its own provider from
 * app.BuildServices. That solution holds the Customer base entity and the Countries and Currencies
 * lookups. Services come from the provider through Get, or from a scope where a test needs one,
 * and after a change the tests read back through the services, the solution XML, a reload of the
 * entities or a restart. Promote turns Customer into a business entity with a list and is the
 * starting point of the promotion and cloning tests.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Models;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Core;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Xunit;

namespace Pelvevan.Tests;

/// <summary>The editor services on a loaded solution, resolved from the DI registrations.</summary>
[Collection(ApplicationCollection.Name)]
public sealed class EditorServicesTests : IDisposable
{
    /// <summary>
    /// Customer refers to Countries, and the lookup test finds it as the only referrer. Nothing
    /// refers to Currencies, which gives that test one used and one unused lookup.
    /// </summary>
    private readonly TestApplication app = new(solution: s =>
    {
        s.BaseEntities.BaseEntity.Add(TestApplication.Customer());
        s.LookUps.LookUp.Add(new LookUpEditModel(true) { Name = "Countries", Id = Guid.NewGuid().ToString() });
        s.LookUps.LookUp.Add(new LookUpEditModel(true) { Name = "Currencies", Id = Guid.NewGuid().ToString() });
    });
    private readonly IServiceProvider services;

    /// <summary>
    /// Field initializers run before this constructor body, so app already exists when its services
    /// are built.
    /// </summary>
    public EditorServicesTests() => services = app.BuildServices();

    public void Dispose() => app.Dispose();

    /// <summary>
    /// GetRequiredService throws when a type is not registered, so a missing registration fails the
    /// test at the call.
    /// </summary>
    private T Get<T>() => services.GetRequiredService<T>();

    private PelvevanSolution Solution => app.Solution;

    /// <summary>
    /// Promotes Customer to a business entity of the same name with the list Customer_list, and
    /// fails the test at once unless the result is SUCCESS.
    /// </summary>
    private void Promote()
    {
        var customer = Get<IBaseEntityEditService>().GetBaseEntity(Solution, "Customer");
        var result = Get<IEditorService>().PromoteBaseToBusinessEntity(Solution, customer, "Customer", "Customer_list");
        Assert.Equal(PelvevanActionResult.PelvevanActionsResults.SUCCESS, result.Result);
    }

    [Fact]
    public void ApplyChange_writes_the_model_into_the_solution_xml_and_reload_reads_it_back()
    {
        var editor = Get<IEditorService>();
        // A copy of Customer named Supplier is applied as a new base entity. Then Customer itself
        // is changed: its second property (Country, after Id) becomes nvarchar.
        var added = TestApplication.Customer();
        added.Name = "Supplier";
        editor.ApplyChange(Solution, added);
        var changed = Get<IBaseEntityEditService>().GetBaseEntity(Solution, "Customer");
        changed.Properties.Property[1].DataType = "nvarchar";
        editor.ApplyChange(Solution, changed);

        // Reading after ReloadEntities checks what ApplyChange wrote, not only the models held
        // before.
        editor.ReloadEntities(Solution);

        var list = Get<IBaseEntityEditService>().GetBaseEntityList(Solution);
        Assert.Equal(new[] { "Customer", "Supplier" }, list.Select(x => x.Name).OrderBy(x => x));
        Assert.Equal("nvarchar", list.Single(x => x.Name == "Customer").Properties.Property[1].DataType);
        // Supplier keeps both properties of the copied Customer.
        Assert.Equal(2, list.Single(x => x.Name == "Supplier").Properties.Property.Count);
        // Applying the changed Customer leaves one Customer element in the XML, so the change
        // replaced the existing entity instead of adding a second.
        Assert.Single(Solution.ConfigurationManager.ConfigurationFile.SelectNodes("//BaseEntities/BaseEntity[@name='Customer']"));
    }

    [Fact]
    public void Promoting_a_base_entity_adds_a_business_entity_and_its_list_once()
    {
        Promote();

        var businessEntity = Get<IBusinessEntityEditService>().Get(Solution, "Customer");
        // The promoted entity has a single Main base entity, its Country property keeps the string
        // type, and each property has a Source.
        Assert.Equal("Main", businessEntity.BaseEntity.Single().Behaviour);
        Assert.Equal("string", businessEntity.GetBaseProperty("Country")?.DataType);
        Assert.All(businessEntity.BaseEntity.Single().Property, x => Assert.NotNull(x.Source));
        Assert.Contains(Get<IBusinessEntityListEditService>().GetList(Solution), x => x.Name == "Customer_list" && x.BusinessEntityName == "Customer");
        Assert.NotNull(Solution.ConfigurationManager.ConfigurationFile.SelectSingleNode("//BusinessEntities/BusinessEntity[@name='Customer']"));

        // Once promoted, Customer is no longer promotable, and a second promotion, here without a
        // list name, is refused.
        var customer = Get<IBaseEntityEditService>().GetBaseEntity(Solution, "Customer");
        Assert.False(Get<IEditorService>().IsPromotable(Solution, customer));
        Assert.NotEqual(PelvevanActionResult.PelvevanActionsResults.SUCCESS, Get<IEditorService>().PromoteBaseToBusinessEntity(Solution, customer, "Customer").Result);
    }

    [Fact]
    public void Cloning_a_business_entity_copies_it_and_its_list_under_the_new_name()
    {
        Promote();
        var editor = Get<IEditorService>();
        var original = Get<IBusinessEntityEditService>().Get(Solution, "Customer");

        // Cloning under the new name Client must succeed; the entities are reloaded before the
        // clone is read.
        var result = editor.CloneBusinessEntity(Solution, original, new CloneBusinessEntityInput { BusinessEntityName = "Client" });
        Assert.Equal(PelvevanActionResult.PelvevanActionsResults.SUCCESS, result.Result);

        editor.ReloadEntities(Solution);
        var clone = Get<IBusinessEntityEditService>().Get(Solution, "Client");
        // The clone keeps the property that points to Country. It gets its own list Client_list,
        // while Customer_list stays.
        Assert.Equal("Country", clone.BaseEntity.Single().Property.Single(x => x.BaseEntityPropertyName == "Country").BaseEntityPropertyName);
        Assert.Contains(Get<IBusinessEntityListEditService>().GetList(Solution), x => x.Name == "Client_list" && x.BusinessEntityName == "Client");
        Assert.Contains(Get<IBusinessEntityListEditService>().GetList(Solution), x => x.Name == "Customer_list" && x.BusinessEntityName == "Customer");

        // client differs from the existing Client only in case; the clone is refused, with errors
        // written into the input object itself.
        var duplicate = new CloneBusinessEntityInput { BusinessEntityName = "client" };
        Assert.NotEqual(PelvevanActionResult.PelvevanActionsResults.SUCCESS, editor.CloneBusinessEntity(Solution, original, duplicate).Result);
        Assert.NotEmpty(duplicate.Errors);
    }

    [Fact]
    public void Lookup_still_referenced_shows_its_referrers_before_it_is_removed()
    {
        var cleanUp = Get<ICleanUpService>();
        var lookups = Get<ILookupEditService>();
        var countries = lookups.GetLookup(Solution, "Countries");

        // Exactly one referrer is expected, and it is the Customer base entity edit model;
        // Currencies has none.
        Assert.Equal("Customer", Assert.IsType<Pelvevan.Models.EditModel.BaseEntityEditModel>(Assert.Single(cleanUp.GetLookupReferences(Solution, countries))).Name);
        Assert.Empty(cleanUp.GetLookupReferences(Solution, lookups.GetLookup(Solution, "Currencies")));

        // Removing Countries reports no errors even though Customer refers to it, and the lookup
        // is gone from both the XML and the service's list.
        Assert.Empty(cleanUp.RemoveLookup(Solution, countries).Errors);
        Assert.Null(Solution.ConfigurationManager.ConfigurationFile.SelectSingleNode("//LookUps/LookUp[@name='Countries']"));
        Assert.DoesNotContain(lookups.GetLookups(Solution), x => x.Name == "Countries");
    }

    [Fact]
    public void Search_finds_the_models_that_hold_the_term_with_case_and_whole_word_options()
    {
        var search = Get<ISearchEditService>();

        // SearchAll returns the Customer base entity for the lower-case term dbo.customer.
        Assert.Contains(search.SearchAll(Solution, "dbo.customer"), x => x is Pelvevan.Models.EditModel.BaseEntityEditModel { Name: "Customer" });
        // With the first flag true, the same term finds nothing.
        Assert.Empty(search.SearchCustom(Solution, "dbo.customer", true, false, true, true, true, true, true));
        // With the second flag true, the part Countr finds nothing while the full name Countries
        // finds exactly one model.
        Assert.Empty(search.SearchCustom(Solution, "Countr", false, true, true, false, false, false, false));
        Assert.Single(search.SearchCustom(Solution, "Countries", false, true, true, false, false, false, false));
    }

    [Fact]
    public void Sidecar_configurations_are_saved_as_json_beside_the_solution_and_read_back()
    {
        // Saving happens in its own scope, which is disposed before the JSON file beside the
        // solution file is checked.
        using (var scope = services.CreateScope())
        {
            var solutionService = scope.ServiceProvider.GetRequiredService<ISolutionService>();
            var configurations = solutionService.GetSolutionConfigurations(Solution);
            configurations.Actions.Add(new ToastAction { Name = "Saved" });
            configurations.BusinessEntityCards.Add(new Pelvevan.Models.Template.BeCard { Name = "Card", ControllerName = "Customers" });
            solutionService.SaveSolutionConfigurations(Solution, configurations);
        }
        // The file has the solution file's path with the extension changed to .json.
        Assert.True(File.Exists(Path.ChangeExtension(app.SolutionFile, ".json")));

        // The restart gives a new solution object, and the read uses a new scope, so it starts
        // from the reloaded solution rather than the one that was saved.
        var reloaded = Blazor.Startup.RestartPelvevanApplication(app.Path).Solutions.Single();
        using var readScope = services.CreateScope();
        var read = readScope.ServiceProvider.GetRequiredService<ISolutionService>().GetSolutionConfigurations(reloaded);
        // The action comes back as a ToastAction, so the concrete type survives the JSON round
        // trip.
        Assert.IsType<ToastAction>(Assert.Single(read.Actions));
        Assert.Equal("Saved", read.Actions[0].Name);
        Assert.Equal("Customers", Assert.Single(read.BusinessEntityCards).ControllerName);
    }

    [Fact]
    public void Generated_code_of_one_solution_is_not_saved_into_another_solution_without_any()
    {
        // A second solution, Purchase, is added and the application restarted to load it; Solution
        // is the first one, whose file name shows it is Sales.
        app.AddSolution("Purchase");
        var purchase = Blazor.Startup.RestartPelvevanApplication(app.Path).Solutions.Single(x => x.Configuration.Name == "Purchase");
        using var scope = services.CreateScope();
        var generator = scope.ServiceProvider.GetRequiredService<IGeneratorModelFactory>();
        // The generator keeps the loaded controller list in GControllerList between Load and Save;
        // Customer is added for Sales only.
        generator.LoadGControllerJson(Solution);
        generator.GControllerList.GControllers.Add(new GController { ControllerName = "Customer" });
        Assert.True(generator.SaveGControllerJson(Solution));

        // Loading Purchase must replace the list; otherwise saving it would write the Sales
        // Customer controller into Purchase.GeneratedCode.json, which the last assertion rules
        // out.
        generator.LoadGControllerJson(purchase);
        generator.SaveGControllerJson(purchase);

        Assert.Contains("Customer", File.ReadAllText(Path.Combine(app.XmlFolder, "Sales.GeneratedCode.json")));
        Assert.DoesNotContain("Customer", File.ReadAllText(Path.Combine(app.XmlFolder, "Purchase.GeneratedCode.json")));
    }
}
