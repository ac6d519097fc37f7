/*
 * Drives the controller, lookup and entity-list components on the program's services, over a
 * solution holding a Customer base entity and a Countries lookup. Render wraps each component in
 * the two cascading values these pages read: an authentication-state task for a user in the
 * solution's role, and the PelvevanSolution named "Solution". Tests click through dialogs by
 * button text, then inspect either the live configuration XML or the file SaveSolution writes. The
 * last test ties UriInfo paths, and the addresses passed to the "updateUrl" JS call, back to the
 * pages' route templates.
 */
using System.Xml;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components.Pages;
using Pelvevan.Blazor.Editor.Components.Pages.BaseEntity;
using Pelvevan.Blazor.Editor.Components.Solution.Controllers;
using Pelvevan.Blazor.Editor.Components.Solution.Lookups;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Models.EditModel.Lookup;
using Pelvevan.Services.EditorServices;
using Xunit;
using static Pelvevan.Blazor.Editor.Data.UriInfo;

namespace Pelvevan.Tests;

/// <summary>The controller's tabs, deleting a used lookup, and the page addresses, on the program's services.</summary>
[Collection(ApplicationCollection.Name)]
public sealed class ControllerLookupTests : ProgramServicesTests
{
    public ControllerLookupTests() : base(new TestApplication(solution: s =>
    {
        var customer = TestApplication.Customer();
        customer.Domain = new Pelvevan.Models.EditModel.Domain();
        s.BaseEntities.BaseEntity.Add(customer);
        // Customer's Country input names "Countries", so this lookup is in use from the start and
        // cannot be deleted without a replacement.
        s.LookUps.LookUp.Add(new LookUpEditModel(true) { Name = "Countries", Id = Guid.NewGuid().ToString() });
    })) { }

    /// <summary>
    /// Read from the static application instance on every access.
    /// </summary>
    private PelvevanSolution Solution => app.Solution;

    /// <summary>Renders the component inside the solution and a user in the solution's role.</summary>
    private IRenderedComponent<IComponent> Render<T>(Action<ComponentParameterCollectionBuilder<T>> parameters) where T : IComponent
    {
        // The outer value carries the auth-state task and the inner one carries the solution by
        // name. The outer wrapper is returned, so Find searches the whole rendered tree.
        var auth = context.Render<CascadingValue<Task<AuthenticationState>>>(p => p.Add(x => x.Value, SolutionUser)
            .AddChildContent<CascadingValue<PelvevanSolution>>(s => s.Add(x => x.Name, "Solution").Add(x => x.Value, Solution).AddChildContent(parameters)));
        return auth;
    }

    /// <summary>
    /// Picks the last element whose trimmed text matches exactly, and throws if none does; the
    /// selector defaults to buttons.
    /// </summary>
    private static void Click(IRenderedComponent<IComponent> page, string text, string selector = "button")
        => page.FindAll(selector).Last(x => x.TextContent.Trim() == text).Click();

    [Fact]
    public void Controller_tabs_add_a_method_to_its_entity_and_extract_a_basic_copy()
    {
        var editor = Get<IEditorService>();
        // Promotion runs in two steps, base to business entity and then business entity to
        // controller, each named Customer; the controller page needs both.
        editor.PromoteBaseToBusinessEntity(Solution, Get<IBaseEntityEditService>().GetBaseEntity(Solution, "Customer"), "Customer");
        editor.PromoteBusinessEntityToBusinessController(Solution, Get<IBusinessEntityEditService>().Get(Solution, "Customer"), "Customer");
        // SelectedTab opens the ExtendedMethods tab directly, so no tab click is needed first.
        var page = Render<ControllersComponent>(p => p.Add(x => x.SBC, Get<IPelvevanControllerEditService>().GetController(Solution, "Customer")).Add(x => x.SelectedTab, "ExtendedMethods"));

        Click(page, "Add Method to BSE");
        Click(page, "Boolean Method");
        Click(page, "Single Method");
        page.FindAll("tr").First(x => x.QuerySelector("td")?.TextContent.Trim() == "Name").QuerySelector("input")!.Change("Approve");
        Click(page, "Add", ".e-dialog button");
        // Checked against the in-memory configuration with no save: the new method must sit under
        // the Customer business entity.
        Assert.NotNull(Solution.ConfigurationManager.ConfigurationFile.SelectSingleNode("//BusinessEntities/BusinessEntity[@name='Customer']/Methods/Method[@name='Approve']"));

        Click(page, "Extract basic", "a.nav-link");
        Click(page, "Create");
        // Worked example: controller "Customer" is extracted to "CustomerCloned", whose business
        // entity is named "CustomerClonedSbe".
        Assert.Equal("CustomerClonedSbe", Get<IPelvevanControllerEditService>().GetController(Solution, "CustomerCloned").PelvevanBusinessEntities.PelvevanBusinessEntity.Name);
        Assert.NotNull(Solution.ConfigurationManager.ConfigurationFile.SelectSingleNode("//BusinessControllers/BusinessController[@name='CustomerCloned']"));
    }

    [Fact]
    public void Lookup_deleted_after_its_reference_is_replaced_leaves_the_replacement_in_the_saved_file()
    {
        var lookups = Get<ILookupEditService>();
        // Colors is an unused lookup added here; it must still be present after Countries is
        // deleted.
        Get<IEditorService>().ApplyChange(Solution, new LookUpEditModel(true) { Name = "Colors", Id = Guid.NewGuid().ToString() });
        // The copy's exact name is not assumed: it is read back as the one lookup starting with
        // "Countries" that is not Countries itself.
        Assert.True(lookups.Duplicate(Solution, lookups.GetLookup(Solution, "Countries")));
        var copy = lookups.GetLookups(Solution).Single(x => x.Name.StartsWith("Countries") && x.Name != "Countries").Name;
        var page = Render<LookupsPage>(p => p.Add(x => x.SolutionId, app.SolutionId));

        // Countries is in use, so after the delete button the dialog offers Replace with, which is
        // awaited.
        page.Find("button[title='Delete Countries']").Click();
        page.WaitForAssertion(() => Click(page, "Replace with"));
        // The dropdown list selects on MouseDown, not Click, so the copy is picked that way.
        page.Find(".e-dialog .e-ddl-value").Click();
        page.FindAll("li.e-list-item").Single(x => x.TextContent.Trim() == copy).MouseDown();
        Click(page, "Apply");
        Click(page, "Delete", ".e-dialog button");
        // Saving writes the solution file, which the assertions then load from disk.
        Get<IEditorAppState>().SaveSolution(Solution);

        var saved = new XmlDocument();
        saved.Load(app.SolutionFile);
        Assert.Equal(copy, saved.SelectSingleNode("//BaseEntity[@name='Customer']//Property[@baseEntityPropertyName='Country']/Input/@lookupName")?.Value);
        // Only Colors and the copy remain. Order() makes the comparison independent of file order,
        // and "Colors" sorts before "Countries…".
        Assert.Equal(new[] { "Colors", copy }, saved.SelectNodes("//LookUps/LookUp/@name")!.Cast<XmlNode>().Select(x => x.Value).Order());
    }

    [Fact]
    public void Disabling_the_lookup_of_an_input_removes_it_from_the_saved_file()
    {
        // The module's confirm call is answered true, so the disable goes ahead.
        context.JSInterop.SetupModule(PelvevanJsHandler.ModulePath).Setup<bool>("confirm", _ => true).SetResult(true);
        var page = Render<LookupAssignComponent>(p => p.Add(x => x.Lookup, Get<ILookupEditService>().GetLookup(Solution, "Countries")));

        Click(page, "Inputs");
        page.WaitForAssertion(() => Click(page, "Disable"));
        Get<IEditorAppState>().SaveSolution(Solution);

        var saved = new XmlDocument();
        saved.Load(app.SolutionFile);
        var input = saved.SelectSingleNode("//BaseEntity[@name='Customer']//Property[@baseEntityPropertyName='Country']/Input");
        Assert.NotNull(input);
        // Passes whether lookupName is absent or empty.
        Assert.Empty(input.Attributes!["lookupName"]?.Value ?? "");
    }

    [Fact]
    public void Addresses_of_each_entity_type_reopen_the_item_on_its_page()
    {
        // Every updateUrl invocation is accepted and recorded; the list is read at the end.
        var js = context.JSInterop.SetupModule(PelvevanJsHandler.ModulePath);
        js.SetupVoid("updateUrl", _ => true).SetVoidResult();
        var prefix = $"/Editor/{app.SolutionId}/";
        // A route matches when the segment counts are equal and each template segment is a
        // {parameter} or equals the address segment ignoring case; for example "{id}/Lookups"
        // matches "abc/lookups".
        void AssertRoute(Type page, string address) => Assert.Contains(page.GetCustomAttributes(typeof(RouteAttribute), false).Cast<RouteAttribute>(), route =>
            route.Template.Split('/').Length == address.Split('/').Length
            && route.Template.Split('/').Zip(address.Split('/')).All(x => x.First.StartsWith('{') || string.Equals(x.First, x.Second, StringComparison.OrdinalIgnoreCase)));

        // Six pairs are checked; several entity types map to the same list page. Each builds a
        // Customer path with an extra "Edit" segment.
        foreach (var (type, page) in new[] { (UriEntityType.BaseEntity, typeof(BaseEntityListPage)), (UriEntityType.BusinessEntity, typeof(BusinessEntityListPage)), (UriEntityType.BusinessEntities, typeof(BusinessEntityListPage)),
                     (UriEntityType.List, typeof(BusinessEntityListPage)), (UriEntityType.BusinessControllers, typeof(ControllerListPage)), (UriEntityType.BaseEntities, typeof(BaseEntityListPage)) })
        {
            AssertRoute(page, prefix + new UriInfo(false, false, type, "Customer", new List<string> { "Edit" }).UriPath);
        }

        // Clicking Customer here and the lookup below should each call updateUrl once, which is
        // where the count of 2 comes from.
        Render<BaseEntityListPage>(p => p.Add(x => x.SolutionId, app.SolutionId)).WaitForElement("button[title='Customer']").Click();
        var lookups = Render<LookupsPage>(p => p.Add(x => x.SolutionId, app.SolutionId));
        // Single() requires exactly one lookup item button, which is the Countries entry.
        lookups.FindAll("td[id^=lookup-list-items] button").Single().Click();
        lookups.WaitForAssertion(() => Assert.Equal(2, js.Invocations.Count(x => x.Identifier == "updateUrl")));
        var addresses = js.Invocations.Where(x => x.Identifier == "updateUrl").Select(x => (string)x.Arguments[0]!).ToList();
        Assert.Contains(prefix + "BaseEntities/Customer", addresses);
        Assert.Contains(prefix + "Lookups/Countries", addresses);
        // Every pushed address must also match a route on its own page, so reopening it lands on
        // that page.
        addresses.ForEach(x => AssertRoute(x.Contains("/Lookups/") ? typeof(LookupsPage) : typeof(BaseEntityListPage), x));
    }
}
