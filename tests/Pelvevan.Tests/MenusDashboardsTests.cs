/*
 * Renders editor pages with bUnit against a TestApplication folder whose solution holds a User
 * business entity. The program's services are added for that folder, with a configuration that
 * defines one central user: a partner with two roles and access to the solution. Tests sign that
 * user in where the page needs it, drive the page through clicks and input changes, and then read
 * back what was saved, either the solution's JSON configurations or the central store. OpenMenu
 * saves a dynamic menu before rendering so the page finds it. The last test checks that a
 * registration written to the central file is found again by a store read anew from the folder.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Blazor.Editor.Components.Pages;
using Pelvevan.Blazor.Users;
using Pelvevan.BusinessControllers;
using Pelvevan.Central;
using Pelvevan.Models.EditModel.BusinessEntity;
using Pelvevan.Models.PelvevanMenus;
using Pelvevan.Services;
using Xunit;

namespace Pelvevan.Tests;

/// <summary>Dynamic menu items, user dashboards, and the central registrations kept in the application folder.</summary>
[Collection(ApplicationCollection.Name)]
public sealed class MenusDashboardsTests : IDisposable
{
    /// <summary>
    /// The User business entity matches the singular name User used when the tests register an
    /// internal user kind.
    /// </summary>
    private readonly TestApplication app = new(solution: s => s.BusinessEntities.BusinessEntity.Add(new BusinessEntityEditModel { Name = "User" }));
    private readonly BunitContext context = new();
    /// <summary>
    /// A unique user name and a random password per test; the password is also searched for in the
    /// central file to show it is not stored as plain text.
    /// </summary>
    private readonly string partner = "partner-" + Guid.NewGuid().ToString("N");
    private readonly string password = Guid.NewGuid().ToString();

    public MenusDashboardsTests()
    {
        // Loose mode lets JavaScript calls that no test set up return default values instead of
        // failing the render.
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        // Keys in the Section:Index:Field form bind as a list in .NET configuration. So this
        // defines user 0 with roles 0 and 1 and one solution.
        context.AddProgramServices(app.Path, new Dictionary<string, string>
        {
            ["Central:Users:0:UserName"] = partner,
            ["Central:Users:0:Password"] = password,
            ["Central:Users:0:Partner"] = "Acme",
            ["Central:Users:0:Roles:0"] = "Partner",
            ["Central:Users:0:Roles:1"] = "PartnerOnly",
            ["Central:Users:0:Solutions:0"] = app.SolutionName,
        });
    }

    public void Dispose()
    {
        context.Dispose();
        app.Dispose();
    }

    private T Get<T>() where T : notnull => context.Services.GetRequiredService<T>();

    /// <summary>The central controllers as the editor's New solution reaches them.</summary>
    private PelvevanCentralControllerFactory Central => new(Get<IAccessControllerNewFacadeFactory>().GetAccessControllerNewFacade(null));

    /// <summary>Saves a menu of that name, signs the partner in and opens the menu's page.</summary>
    private async Task<IRenderedComponent<DynamicMenusPage>> OpenMenu(string name)
    {
        // The menu is saved to the solution configurations first. Then the partner signs in (third
        // argument true) and the page is rendered for the solution id and menu name.
        var configurations = Get<ISolutionService>().GetSolutionConfigurations(app.Solution);
        configurations.Building.DynamicMenus.Menus.Add(new PelvevanDynamicMenu(true) { Name = name });
        Get<ISolutionService>().SaveSolutionConfigurations(app.Solution, configurations);
        await Get<PelvevanAuthenticationStateProvider>().SignInAsync(partner, password, true);
        return context.Render<DynamicMenusPage>(p => p.Add(x => x.SolutionId, app.SolutionId).Add(x => x.DynamicMenuName, name));
    }

    [Fact]
    public async Task A_new_menu_item_is_named_and_saved()
    {
        var page = await OpenMenu("Main");
        // WaitForAssertion retries until the Add button appears, since the page may finish
        // rendering after Render returns.
        page.WaitForAssertion(() => page.Find("button[title='Add new item']"));
        // Two clicks add two items, and the second gets the default name with 1 appended, New
        // Item1. Update then writes both into the solution's JSON file.
        page.Find("button[title='Add new item']").Click();
        page.Find("button[title='Add new item']").Click();
        page.FindAll("button[type=submit]").Single(x => x.TextContent == "Update").Click();

        var saved = File.ReadAllText(Path.ChangeExtension(app.SolutionFile, ".json"));
        Assert.Contains("\"Name\": \"New Item\"", saved);
        Assert.Contains("\"Name\": \"New Item1\"", saved);
    }

    [Fact]
    public async Task A_menu_switched_to_user_menu_and_back_keeps_its_name()
    {
        var page = await OpenMenu("Main");
        foreach (var type in new[] { "User Menu", "Menu Column" })
        {
            // Each pass opens the dropdown in the row whose first cell reads Type and chooses an
            // entry with a mouse-down. User Menu is chosen first and then Menu Column, which must
            // end as the stored type MenuColumn.
            page.WaitForAssertion(() => page.FindAll("tr").First(x => x.QuerySelector("td")?.TextContent.Trim() == "Type").QuerySelector(".e-ddl-value")!.Click());
            page.FindAll("li.e-list-item").Single(x => x.TextContent.Trim() == type).MouseDown();
        }
        page.FindAll("button[type=submit]").Single(x => x.TextContent == "Update").Click();

        // The held configurations are cleared, so the read that follows builds them again instead
        // of returning the object the page edited.
        app.Solution.SolutionConfigurations = null;
        var menu = Get<ISolutionService>().GetSolutionConfigurations(app.Solution).Building.DynamicMenus.Menus.Single();
        Assert.Equal(("Main", "MenuColumn"), (menu.Name, menu.Type));
    }

    [Fact]
    public void A_user_dashboard_layout_is_saved_for_the_solutions_user_kind()
    {
        // An internal user kind with singular name User and plural Users is registered for the
        // solution before rendering. The navigation puts the page's own URL into the
        // NavigationManager.
        Central.PelvevanAccessControllerController.CreateEntity(Guid.NewGuid(), app.SolutionName, AccessControllerFacadeConstants.ACCESSCONTROLLERTYPE_INTERNALUSER, "User", "Users", true);
        var layoutId = Guid.NewGuid().ToString();
        Get<NavigationManager>().NavigateTo($"/Editor/{app.SolutionId}/UserDashboard/{layoutId}");

        var page = context.Render<UserDashboardPage>(p => p.Add(x => x.SolutionId, app.SolutionId).Add(x => x.dashboardLayoutId, layoutId));
        // Change sets the layout name input; the saved layout must carry the id from the URL and
        // the typed name.
        page.Find("input[placeholder='Layout name']").Change("Start");
        page.FindAll("button").Single(x => x.TextContent == "Save").Click();

        app.Solution.SolutionConfigurations = null;
        var layout = Assert.Single(Get<ISolutionService>().GetSolutionConfigurations(app.Solution).UserDashboardLayouts);
        Assert.Equal((layoutId, "Start"), (layout.Id, layout.LayoutName));
    }

    [Fact]
    public async Task A_page_without_a_solution_id_after_a_reload_has_the_solution_the_user_opened_last()
    {
        // Opening a URL with the solution id and asking for the current solution records it for
        // the signed-in user.
        await Get<PelvevanAuthenticationStateProvider>().SignInAsync(partner, password, true);
        Get<NavigationManager>().NavigateTo($"/Editor/{app.SolutionId}");
        Get<ISolutionService>().GetCurrentSolution();

        // A new scope stands for the reload. The user signs in again there and goes to a URL
        // without a solution id, and the scope's ISolutionService must still return the solution
        // opened last.
        using var reload = context.Services.CreateScope();
        await reload.ServiceProvider.GetRequiredService<PelvevanAuthenticationStateProvider>().SignInAsync(partner, password, true);
        Get<NavigationManager>().NavigateTo("/GridBusinessEntityDashboard");
        Assert.Same(app.Solution, reload.ServiceProvider.GetRequiredService<ISolutionService>().GetCurrentSolution());
    }

    [Fact]
    public void A_registration_survives_a_new_store_read_from_the_same_folder()
    {
        var id = Guid.NewGuid();
        Assert.True(Central.PelvevanAccessControllerController.CreateEntity(id, app.SolutionName, AccessControllerFacadeConstants.ACCESSCONTROLLERTYPE_INTERNALUSER, "User", "Users", true));
        // The last argument, 7, is the user controller id that ValidateUser returns below; id
        // links the user to the access controller created above.
        Assert.True(Get<IUserService>().RegisterNewPelvevanUser(Guid.NewGuid(), app.SolutionName, "sales\\ann", password, "ann@example.test", id, "en", null, null, null, DateTime.Today.AddYears(1), "7"));
        Assert.DoesNotContain(password, File.ReadAllText(Path.Combine(app.Path, Blazor.Startup.CentralFileName)));

        // Reset drops the current store and Join reads the application folder again, so the
        // assertions see only what was written to the central file.
        CentralStore.Reset();
        TestApplication.Join(app.Path);

        Assert.Equal("User", Assert.Single(CentralStore.Current.FindAccessControllers(x => x.Id == id)).SingularName);
        Assert.Equal("7", CentralStore.Current.ValidateUser("sales\\ann", password)?.UserControllerId);
    }
}
