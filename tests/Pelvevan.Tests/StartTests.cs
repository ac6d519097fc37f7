/*
 * Tests the program's start path: the setup page when the application file is missing, the
 * editor's solution cards, switching projects, saving the application configuration, the menu's
 * clipboard copies and the real HTTP host. Each test builds a throwaway folder with
 * TestApplication and renders components in a bUnit context that holds the program's own services.
 * Building that context loads the static PelvevanApplication.Instance, which the tests then check
 * directly. The helpers find fields and menu entries by their visible text, so changing that
 * wording breaks these tests.
 */
using System.Net;
using System.Xml;
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Application;
using Pelvevan.Blazor.Editor.Components;
using Pelvevan.Blazor.Editor.Components.General;
using Pelvevan.Blazor.Editor.Components.Pages;
using Pelvevan.Blazor.Editor.Components.Shared;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Blazor.Editor.Server.Components;
using Pelvevan.Models.EditModel;
using Pelvevan.Services.EditorServices;
using Xunit;

namespace Pelvevan.Tests;

/// <summary>The program, its root component and its first screens, on the program's own services.</summary>
[Collection(ApplicationCollection.Name)]
public class StartTests
{
    /// <summary>
    /// Builds a fresh context per call; the caller owns and disposes it.
    /// </summary>
    private static BunitContext Context(string path)
    {
        var context = new BunitContext();
        // Loose mode lets JS calls that have no setup return defaults instead of throwing, so
        // components that call JS while rendering still render.
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        // Runs the program's host setup on the folder, which loads the application found there
        // into the static instance before any component renders.
        context.AddProgramServices(path);
        return context;
    }

    /// <summary>The text box (or switch) that follows the label with this text.</summary>
    private static IElement Input(IRenderedComponent<IComponent> page, string label)
        => page.FindAll("label").First(x => x.TextContent.Trim() == label).ParentElement!.QuerySelector("input")!;

    /// <summary>The menu item showing this text (its own text, without icon and caret).</summary>
    private static IElement MenuText(IRenderedComponent<IComponent> menu, string text)
        => menu.FindAll(".e-menu-text").First(x => string.Concat(x.ChildNodes.Where(n => n.NodeType == NodeType.Text).Select(n => n.TextContent)).Trim() == text);

    /// <summary>Hovers the menu items of this path, then clicks the last one.</summary>
    private static void ChooseInMenu(IRenderedComponent<IComponent> menu, params string[] path)
    {
        // path[..^1] is every item but the last, so for ("Editor", "Switch Project", "Main") the
        // first two are hovered to open their submenus and "Main" is clicked; with a single item
        // nothing is hovered, and an empty path throws at path[^1].
        foreach (var item in path[..^1])
        {
            // The hover handler sits on the element around the text span, hence ParentElement.
            MenuText(menu, item).ParentElement!.TriggerEvent("onmouseenter", new MouseEventArgs());
        }
        MenuText(menu, path[^1]).Click();
    }

    [Fact]
    public void Folder_without_the_application_file_leads_to_the_setup_page_which_writes_it()
    {
        using var app = new TestApplication();
        // Deleting the whole Xml folder removes the application file, which is what makes the
        // program ask for setup.
        Directory.Delete(app.XmlFolder, true);
        using var context = Context(app.Path);

        // The redirect happens while rendering, and bUnit's NavigationManager keeps the resulting
        // Uri for the check below.
        context.Render<RedirectToErrorPage>();
        Assert.EndsWith("/SetupPelvevanApplication", context.Services.GetRequiredService<NavigationManager>().Uri);

        var page = context.Render<NewPelvevanApplication>();
        Input(page, "Custom Login page").Change("/partner-login");
        // Single also asserts that exactly one button carries this text.
        page.FindAll("button").Single(x => x.TextContent == "Create PelvevanApplication").Click();

        var written = EditorService.MySerializer<PelvevanApplicationEditModel>.Deserialize(File.ReadAllText(app.ApplicationFile));
        Assert.Equal("/partner-login", written.CustomLoginPage);
        // A restart on the folder must report no errors, which shows that the written file loads.
        Assert.Empty(Blazor.Startup.RestartPelvevanApplication(app.Path).Errors);
    }

    [Fact]
    public void Editor_lists_the_solutions_of_the_application_as_cards()
    {
        // Only "Sales" gets the Customer base entity, and "Purchase" is added empty.
        using var app = new TestApplication(solution: s => s.BaseEntities.BaseEntity.Add(TestApplication.Customer()));
        var purchaseId = app.AddSolution("Purchase");
        using var context = Context(app.Path);

        var page = context.Render<EditorIndex>();

        var cards = page.FindAll(".solution-cards-container .solution-card");
        // Sorting descending puts "Sales" before "Purchase" whatever order the cards render in.
        Assert.Equal(new[] { "Sales", "Purchase" }, cards.Select(x => x.QuerySelector("h5")!.TextContent.Trim()).OrderByDescending(x => x));
        Assert.Contains(cards, x => x.QuerySelector("a")!.GetAttribute("href") == "/Editor/" + purchaseId);
        // The count badge is filled in after the first render, so the check is retried until it
        // shows "1", the single Customer base entity.
        page.WaitForAssertion(() =>
        {
            var sales = page.FindAll(".solution-card").Single(x => x.QuerySelector("h5")!.TextContent.Trim() == "Sales");
            Assert.Equal("1", sales.QuerySelectorAll("li").First(x => x.TextContent.Trim().StartsWith("BaseEntities")).QuerySelector(".badge")!.TextContent);
        });
    }

    [Fact]
    public void Choosing_a_project_in_the_project_list_or_the_menu_restarts_the_application_on_it()
    {
        using var app = new TestApplication();
        // Creates a second project at {Root}/Other whose only solution is "Purchase".
        var other = app.AddProject("Other", "Purchase");
        using var context = Context(app.Path);
        var updates = 0;
        // Counts project updates, so the test can show that one switch raises the event exactly
        // once.
        context.Services.GetRequiredService<IEditorAppState>().OnProjectUpdate += () => updates++;

        var projects = context.Render<SelectProjects>();
        Assert.Equal(new[] { "Main", "Other" }, projects.FindAll("h3").Select(x => x.TextContent));
        // The second button belongs to "Other", following the heading order asserted just above.
        projects.FindAll("button")[1].Click();

        Assert.Equal(other, PelvevanApplication.Instance.Configuration.ApplicationPath);
        Assert.Equal("Purchase", Assert.Single(PelvevanApplication.Instance.Solutions).Configuration.Name);
        Assert.Equal(1, updates);

        var menu = context.Render<MenuBar>();
        // Switching back through the menu must reload Main with its single Sales solution and
        // return navigation to the base Uri.
        ChooseInMenu(menu, "Editor", "Switch Project", "Main");

        Assert.Equal(app.Path, PelvevanApplication.Instance.Configuration.ApplicationPath);
        Assert.Equal(app.SolutionId, Assert.Single(PelvevanApplication.Instance.Solutions).Configuration.ID);
        var navigation = context.Services.GetRequiredService<NavigationManager>();
        Assert.Equal(navigation.BaseUri, navigation.Uri);
    }

    [Fact]
    public void Application_configuration_page_saves_the_application_file_with_a_backup_when_asked()
    {
        using var app = new TestApplication();
        using var context = Context(app.Path);
        var before = File.ReadAllText(app.ApplicationFile);
        var backups = Path.Combine(app.XmlFolder, "Backup");

        var page = context.Render<ApplicationConfiguration>();
        IElement Save() => page.FindAll("button").Single(x => x.TextContent.Trim() == "Save");
        // Save stays disabled until a field changes.
        Assert.True(Save().HasAttribute("disabled"));

        Input(page, "Application Version").Change("2.0");
        page.WaitForAssertion(() => Assert.False(Save().HasAttribute("disabled")));
        Input(page, "Application Name").Change("Acme");
        Save().Click();
        // The one backup file must hold the application file exactly as it was before the first
        // save.
        Assert.Equal(before, File.ReadAllText(Assert.Single(Directory.GetFiles(backups, "PelvevanApplication_*.xml"))));
        Assert.Contains("<Version>2.0</Version>", File.ReadAllText(app.ApplicationFile));
        Assert.Contains("<Name>Acme</Name>", File.ReadAllText(app.ApplicationFile));

        // With the switch turned off, the second save adds no backup, so the Backup folder still
        // holds one file.
        page.Find("input[role=switch]").Change(false);
        Input(page, "Application Version").Change("3.0");
        Input(page, "Local User Database").Change(true);
        Save().Click();
        Assert.Single(Directory.GetFiles(backups));
        Assert.Contains("<Version>3.0</Version>", File.ReadAllText(app.ApplicationFile));
        Assert.Contains("<LocalUserDatabase>true</LocalUserDatabase>", File.ReadAllText(app.ApplicationFile));
    }

    [Fact]
    public void Menu_bar_copies_the_solution_xml_and_the_application_xml_to_the_clipboard()
    {
        using var app = new TestApplication(solution: s => s.BaseEntities.BaseEntity.Add(TestApplication.Customer()));
        using var context = Context(app.Path);
        // The handler accepts any argument, so both copy calls are recorded.
        var clipboard = context.JSInterop.SetupModule(PelvevanJsHandler.ModulePath);
        clipboard.SetupVoid("copyToClipboard", _ => true).SetVoidResult();

        var menu = context.Render<MenuBar>();
        ChooseInMenu(menu, app.SolutionName, "Copy", "Copy Solution.xml");
        ChooseInMenu(menu, app.SolutionName, "Copy", "Copy Application.xml");

        // VerifyInvoke demands exactly two calls; the first argument of each is the copied text,
        // in the order the menu items were chosen.
        var copied = clipboard.VerifyInvoke("copyToClipboard", 2).Select(x => (string)x.Arguments[0]).ToList();
        var solution = new XmlDocument();
        solution.LoadXml(copied[0]);
        Assert.NotNull(solution.SelectSingleNode("//BaseEntities/BaseEntity[@name='Customer']"));
        var application = new XmlDocument();
        application.LoadXml(copied[1]);
        Assert.Equal(app.SolutionId, application.SelectSingleNode("//Solutions/Solution/SolutionID")?.InnerText);
    }

    [Fact]
    public async Task Program_serves_the_editor_with_its_root_component()
    {
        using var app = new TestApplication();
        // The host gets the test folder and one central user whose name and password are random
        // for each run.
        await using var factory = new WebApplicationFactory<Program>().WithWebHostBuilder(host => host
            .UseSetting("ApplicationPath", app.Path)
            .UseSetting("Central:Users:0:UserName", "partner-" + Guid.NewGuid().ToString("N"))
            .UseSetting("Central:Users:0:Password", Guid.NewGuid().ToString())
            .UseSetting("Central:Users:0:Partner", "Acme"));
        using var client = factory.CreateClient();

        var response = await client.GetAsync("/Editor");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var html = await response.Content.ReadAsStringAsync();
        // The root component's marker opens the body (the head's marker is the HeadOutlet's).
        Assert.Matches("<body>\\s*<!--Blazor:\\{\"type\":\"server\"", html);
        Assert.Contains("_framework/blazor.web.js", html);
        // Serving the page loaded the test folder into the static instance.
        Assert.Equal(app.Path, PelvevanApplication.Instance.Configuration.ApplicationPath);

        // The start "/" (where Switch Project leads) is the program's own page, which sends a loaded application to the editor.
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/")).StatusCode);
        // A separate bUnit context on the same folder renders Start, which sends a loaded
        // application on to the editor.
        using var context = Context(app.Path);
        context.Render<Start>();
        Assert.EndsWith("/editor", context.Services.GetRequiredService<NavigationManager>().Uri);
    }
}
