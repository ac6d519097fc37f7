/*
 * Covers promoting base entities, round-tripping a business entity, deletions, and reading OData
 * metadata on the program's services. The solution starts with a Customer base entity and a bare
 * PelvevanBusinessEntity named Orphan. Most assertions read the live configuration XML or the
 * saved solution file. The OData test serves a one-schema metadata document from a local
 * HttpListener and passes its address to IODataService.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.Editor.Models.ODataEditModel;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Core;
using Pelvevan.Models.EditModel.PelvevanBusinessEntity;
using Pelvevan.Services.EditorServices;
using Xunit;
using ODataProperty = Pelvevan.Blazor.Editor.Models.ODataEditModel.Property;

namespace Pelvevan.Tests;

/// <summary>Base entities, business entities and diagnostics, as they are saved.</summary>
[Collection(ApplicationCollection.Name)]
public sealed class EntityTests : ProgramServicesTests
{
    /// <summary>
    /// Orphan has only a name, and nothing in the solution refers to it.
    /// </summary>
    public EntityTests() : base(new TestApplication(solution: s =>
    {
        s.BaseEntities.BaseEntity.Add(TestApplication.Customer());
        s.PelvevanBusinessEntities.PelvevanBusinessEntity.Add(new PelvevanBusinessEntityEditModel { Name = "Orphan" });
    })) { }

    /// <summary>
    /// Promotes the Customer base entity under the given name and returns only the result code.
    /// </summary>
    private PelvevanActionResult.PelvevanActionsResults Promote(string name)
        => Get<IEditorService>().PromoteBaseToBusinessEntity(app.Solution, Get<IBaseEntityEditService>().GetBaseEntity(app.Solution, "Customer"), name).Result;

    [Fact]
    public void A_second_business_entity_is_promoted_over_one_base_entity()
    {
        Assert.Equal(PelvevanActionResult.PelvevanActionsResults.SUCCESS, Promote("Customer"));
        // The same base entity promoted under a second name must also succeed.
        Assert.Equal(PelvevanActionResult.PelvevanActionsResults.SUCCESS, Promote("Client"));

        var names = app.Solution.ConfigurationManager.ConfigurationFile.SelectNodes("//BusinessEntities/BusinessEntity[BaseEntity/@name='Customer']/@name")!;
        // Selects the business entities whose BaseEntity child names Customer, sorted so that file
        // order doesn't matter.
        Assert.Equal(new[] { "Client", "Customer" }, names.Cast<System.Xml.XmlNode>().Select(x => x.Value).OrderBy(x => x));
    }

    [Fact]
    public void A_business_entity_property_round_trips_unchanged_after_being_read_for_the_quick_editor()
    {
        Promote("Customer");
        var businessEntity = Get<IBusinessEntityEditService>().Get(app.Solution, "Customer");
        // Re-reads OuterXml on every call, so before and after compare the exact serialized node.
        string Xml() => app.Solution.ConfigurationManager.ConfigurationFile.SelectSingleNode("//BusinessEntities/BusinessEntity[@name='Customer']")!.OuterXml;
        var before = Xml();

        var quickEditor = context.Render<QuickEditorTabCompnent>(p => p.AddCascadingValue("BusinessEntity", businessEntity).AddCascadingValue("Solution", app.Solution));
        foreach (var role in new[] { "Attributes", "Label", "Input", "List", "Search" })
        {
            // Each pass re-renders with a Uri ending in the role and waits until that role's
            // button is active, so every tab reads the entity.
            quickEditor.Render(p => p.Add(x => x.Uri, $"/Editor/{app.SolutionId}/BusinessEntities/Customer/QuickEditor/{role}"));
            quickEditor.WaitForAssertion(() => Assert.Contains(quickEditor.FindAll("button.active"), x => x.TextContent.Trim() == role));
        }
        Get<IEditorService>().ApplyChange(app.Solution, businessEntity);

        // Equal text shows that reading the entity for the quick editor and applying it back
        // changed nothing.
        Assert.Equal(before, Xml());
    }

    [Fact]
    public void A_base_entity_deleted_after_a_save_leaves_the_list()
    {
        var customer = Get<IBaseEntityEditService>().GetBaseEntity(app.Solution, "Customer");
        // The save restarts the application; the screens read the new solution's lists, while the
        // list page still holds the entity read before.
        Get<IEditorAppState>().SaveSolution(app.Solution);
        Get<IEditorService>().InitiateEntities(app.Solution);

        Get<ICleanUpService>().RemoveBaseEntity(app.Solution, customer);

        // Customer was the only base entity, so the list must end up empty.
        Assert.Empty(Get<IBaseEntityEditService>().GetBaseEntityList(app.Solution));
    }

    [Fact]
    public void Deleting_an_orphan_pelvevan_business_entity_is_pending_and_saved()
    {
        var appState = Get<IEditorAppState>();

        Assert.Equal(PelvevanActionResult.PelvevanActionsResults.SUCCESS, Get<IPelvevanBusinessEntityEditService>().DeleteOrphanSbe(app.Solution, "Orphan").Result);
        // The deletion marks the solution pending, and only the save below writes it to the file.
        Assert.True(appState.IsSolutionPending(app.SolutionName));
        appState.SaveSolution(app.Solution);

        // The whole file is read as text, so "Orphan" must not appear anywhere in it.
        Assert.DoesNotContain("Orphan", File.ReadAllText(app.SolutionFile));
    }

    [Fact]
    public async Task OData_metadata_with_a_single_schema_lists_its_entity_sets()
    {
        // Port 0 has the OS choose a free port; the probe is stopped so HttpListener can bind to
        // it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        using var server = new HttpListener { Prefixes = { address } };
        server.Start();
        // Answers exactly one request, with one schema holding a Customer type and a Customers
        // entity set.
        var answer = Task.Run(async () =>
        {
            var request = await server.GetContextAsync();
            await request.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes($"<edmx:Edmx Version=\"4.0\" xmlns:edmx=\"{ODataNamespaces.Edmx}\"><edmx:DataServices><Schema Namespace=\"Default\" xmlns=\"{ODataNamespaces.Edm}\"><EntityType Name=\"Customer\" /><EntityContainer Name=\"Container\"><EntitySet Name=\"Customers\" EntityType=\"Default.Customer\" /></EntityContainer></Schema></edmx:DataServices></edmx:Edmx>"));
            request.Response.Close();
        });

        var odata = Get<IODataService>();
        await odata.GetEdmxObject(address + "$metadata");
        // Awaiting the server task makes any exception in it fail the test.
        await answer;

        // The set list is read from the same service instance after GetEdmxObject, and must hold
        // exactly Customers.
        Assert.Equal("Customers", Assert.Single(odata.GetAvailableEntitySetList()).Name);
    }

    [Fact]
    public void An_OData_Int32_property_has_the_int_type()
        => Assert.Equal("int", Get<IODataService>().GetODataEntityType(new ODataProperty { Name = "Id", Type = "Edm.Int32" }));
}
