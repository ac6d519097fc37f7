/*
 * Exercises basement calls, copy actions and the export and import of actions end to end. Each
 * test either drives the editor services directly or renders a page with bUnit and clicks through
 * its dialogs by visible text, then checks the service lists and the solution file on disk. Every
 * test starts from an application whose main solution holds one copy action, CopyOrder, beside a
 * second solution, Stock. Tests that read the file or restart the program call SaveConfiguration
 * first, so the file holds the edits made in memory.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Blazor.Editor.Components.Pages;
using Pelvevan.Blazor.Editor.Components.Solution.Actions;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.UpdateActions;
using Pelvevan.Blazor.Editor.Components.Solution.BasementCalls;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.Actions;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.BasementCalls;
using Pelvevan.Models.EditModel.CopyAction;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services;
using Pelvevan.Services.EditorServices;
using Xunit;

namespace Pelvevan.Tests;

/// <summary>Basement calls, copy actions, and the actions' export and import dialogs.</summary>
[Collection(ApplicationCollection.Name)]
public sealed class BasementCopyActionsTests : ProgramServicesTests
{
    /// <summary>
    /// The solution lambda seeds exactly one copy action, CopyOrder, with a fresh Guid id; the
    /// duplicate and delete tests rely on it being the only one.
    /// </summary>
    public BasementCopyActionsTests() : base(WithStock(new TestApplication(solution: s =>
    {
        s.CopyActions = new CopyActionsSection();
        s.CopyActions.CopyAction.Add(new CopyActionEditModel { Id = Guid.NewGuid().ToString(), Name = "CopyOrder", Source = "Order", Target = "Invoice" });
    }))) { }

    /// <summary>A second solution, Stock, beside the first, before the program loads them.</summary>
    private static TestApplication WithStock(TestApplication app)
    {
        app.AddSolution("Stock");
        return app;
    }

    /// <summary>
    /// Cascades the solution looked up by name under "Solution" before applying the test's own
    /// parameters, so the same helper renders pages for the main solution and for Stock.
    /// </summary>
    private IRenderedComponent<T> Render<T>(string solution, Action<ComponentParameterCollectionBuilder<T>> parameters = null) where T : Microsoft.AspNetCore.Components.IComponent
        => context.Render<T>(p => { p.AddCascadingValue("Solution", Get<ISolutionService>().GetSolution(solution)); parameters?.Invoke(p); });

    /// <summary>
    /// Clicks the first element matching the selector whose trimmed text equals the given text
    /// exactly; First throws when none matches, so the test fails at the step that went wrong.
    /// </summary>
    private static void Click<T>(IRenderedComponent<T> view, string selector, string text) where T : Microsoft.AspNetCore.Components.IComponent
        => view.FindAll(selector).First(e => e.TextContent.Trim() == text).Click();

    [Fact]
    public void A_basement_call_saved_from_its_dialog_is_read_back_after_a_restart()
    {
        var dialog = Render<SaveBasementCallComponent>(app.SolutionName, p => p
            .Add(x => x.BasementCallEditModal, new BasementCallEditModel { Function = "Basement:Users.Count()" })
            .Add(x => x.OnSave, (BasementCallEditModel call) => Get<IEditorService>().ApplyChange(app.Solution, call)));
        // Opens the dialog with the first button, types the name into its input and presses Save;
        // OnSave applies the call to the solution through the editor service.
        dialog.Find("button").Click();
        dialog.Find(".e-dialog input").Change("CountUsers");
        Click(dialog, ".e-dialog button", "Save");
        app.Solution.ConfigurationManager.SaveConfiguration();

        // Restarting after the save means the check below reads what was written to disk, not the
        // list left in memory.
        Blazor.Startup.RestartPelvevanApplication(app.Path);

        var call = Assert.Single(Get<IBasementCallEditService>().GetList(app.Solution));
        Assert.Equal(("CountUsers", "Basement:Users.Count()"), (call.Name, call.Function));
    }

    [Fact]
    public void A_basement_call_deleted_from_its_list_is_gone_from_the_saved_file()
    {
        Get<IEditorService>().ApplyChange(app.Solution, new BasementCallEditModel { Name = "CountUsers", Function = "Basement:Users.Count()" });
        // The page is given an authentication state through a cascading value added to the render
        // tree before it is rendered.
        context.RenderTree.Add<CascadingValue<Task<AuthenticationState>>>(p => p.Add(x => x.Value, SolutionUser));
        var page = Render<BasementCallsPage>(app.SolutionName, p => p.Add(x => x.SolutionId, app.SolutionId));

        // The delete button and the dialog's reference text appear after asynchronous rendering,
        // so the test waits for them instead of finding them at once.
        page.WaitForElement("button[title='Delete CountUsers']").Click();
        page.WaitForAssertion(() => Assert.Contains("Found no reference", page.Find(".e-dialog").TextContent));
        Click(page, ".e-dialog button", "Delete");
        app.Solution.ConfigurationManager.SaveConfiguration();

        Assert.Empty(Get<IBasementCallEditService>().GetList(app.Solution));
        Assert.DoesNotContain("CountUsers", File.ReadAllText(app.SolutionFile));
    }

    [Fact]
    public void A_duplicated_copy_action_gets_its_own_id_and_keeps_the_original()
    {
        var service = Get<ICopyActionEditService>();
        var original = service.GetCopyActions(app.Solution).Single();

        // After duplicating, the copy follows the original with "_Copy" appended to its name and a
        // new id, while the original keeps its id.
        Assert.True(service.Duplicate(app.Solution, original));

        var list = service.GetCopyActions(app.Solution, false);
        Assert.Equal(new[] { "CopyOrder", "CopyOrder_Copy" }, list.Select(x => x.Name));
        Assert.Equal(original.Id, list[0].Id);
        Assert.NotEqual(original.Id, list[1].Id);
    }

    [Fact]
    public void A_deleted_copy_action_is_gone_from_the_list_and_the_file()
    {
        var list = Get<ICopyActionEditService>().GetCopyActions(app.Solution);

        Get<ICleanUpService>().RemoveCopyAction(app.Solution, list.Single());
        app.Solution.ConfigurationManager.SaveConfiguration();

        // The list is the one returned before removal, so its being empty shows RemoveCopyAction
        // removes from that same list object.
        Assert.Empty(list);
        Assert.DoesNotContain("CopyOrder", File.ReadAllText(app.SolutionFile));
    }

    [Fact]
    public void Two_actions_exported_to_a_sab_are_imported_into_another_solution_and_replace_them_there_when_imported_again()
    {
        var solutions = Get<ISolutionService>();
        var sales = solutions.GetSolutionConfigurations(app.Solution);
        // Approve, Ship and Total are added, but only Approve and Total are exported, so the
        // import must carry just the selected two.
        foreach (var name in new[] { "Approve", "Ship" }) sales.Actions.Add(new UserAction { Name = name });
        sales.Actions.Add(new MethodAction { Name = "Total" });
        // The download call is mocked to return true; its recorded argument object has a bytes
        // property holding the exported file, which is written to Downloads/two.sab under
        // app.Root.
        var download = context.JSInterop.Setup<bool>("downloadFromByteArray", _ => true);
        download.SetResult(true);
        // HOME points at app.Root while the pages run, so the import dialog lists two.sab from
        // that Downloads folder; the finally block restores the old value even when a click fails.
        var home = Environment.GetEnvironmentVariable("HOME");
        Environment.SetEnvironmentVariable("HOME", app.Root);
        try
        {
            var page = Render<MainActionPage>(app.SolutionName);
            Click(page, "button", "Export");
            Click(page, ".e-dialog tr", "Approve");
            Click(page, ".e-dialog tr", "Total");
            Click(page, ".e-dialog button", "Next");
            page.Find(".e-dialog input").Change("two");
            Click(page, ".e-dialog button", "Save");
            var file = download.Invocations.Single().Arguments[0]!;
            Directory.CreateDirectory(Path.Combine(app.Root, "Downloads"));
            File.WriteAllBytes(Path.Combine(app.Root, "Downloads", "two.sab"), (byte[])file.GetType().GetProperty("bytes")!.GetValue(file)!);

            var stock = Render<MainActionPage>("Stock");
            // Both rounds import the same file; renaming Stock's first action to Old before the
            // second lets the final assertion of exactly Approve and Total show the second import
            // replaced the actions instead of adding them.
            for (var round = 0; round < 2; round++)
            {
                // The second import replaces the actions of the first, which have the same ActionId.
                if (round == 1) solutions.GetSolutionConfigurations(solutions.GetSolution("Stock")).Actions[0].Name = "Old";
                Click(stock, "button", "Import");
                Click(stock, ".e-dialog tr", "two.sab");
                Click(stock, ".e-dialog button", "Next");
                Click(stock, ".e-dialog tr", "Approve");
                Click(stock, ".e-dialog tr", "Total");
                Click(stock, ".e-dialog button", "Import");
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", home);
        }

        // Stock_Solution.json in the XML folder is Stock's saved file; finding both names there
        // shows the import was written without a SaveConfiguration call in this test.
        var saved = File.ReadAllText(Path.Combine(app.XmlFolder, "Stock_Solution.json"));
        Assert.Equal(new[] { "Approve", "Total" }, solutions.GetSolutionConfigurations(solutions.GetSolution("Stock")).Actions.Select(x => x.Name));
        Assert.Contains("\"Approve\"", saved);
        Assert.Contains("\"Total\"", saved);
    }

    [Fact]
    public void Export_reaches_the_file_name_with_a_method_call_without_method_and_a_method_that_calls_itself()
    {
        var actions = Get<ISolutionService>().GetSolutionConfigurations(app.Solution).Actions;
        // Approve calls a method with no MethodId, and Loop calls itself through its own ActionId;
        // reaching the File Information step shows export walks both without failing or looping.
        actions.Add(new UserAction { Name = "Approve", Action = new MethodCallerAction() });
        var loop = new MethodAction { Name = "Loop" };
        loop.Action = new MethodCallerAction { MethodId = loop.ActionId };
        actions.Add(loop);

        var page = Render<MainActionPage>(app.SolutionName);
        Click(page, "button", "Export");
        Click(page, ".e-dialog tr", "Approve");
        Click(page, ".e-dialog tr", "Loop");
        Click(page, ".e-dialog button", "Next");

        Assert.Contains("File Information", page.Find(".e-dialog").TextContent);
    }

    [Fact]
    public void A_saved_update_action_retargeted_to_another_record_type_drops_the_old_values()
    {
        var editor = Get<IEditorService>();
        editor.ApplyChange(app.Solution, TestApplication.Customer());
        // The customer record is promoted to a business entity and a controller under two names,
        // so the update action has Customer and Supplier to choose between.
        foreach (var name in new[] { "Customer", "Supplier" })
        {
            editor.PromoteBaseToBusinessEntity(app.Solution, Get<IBaseEntityEditService>().GetBaseEntity(app.Solution, "Customer"), name);
            editor.PromoteBusinessEntityToBusinessController(app.Solution, Get<IBusinessEntityEditService>().Get(app.Solution, name), name);
        }
        var action = new UpdateEntityAction { TargetName = "Customer", UpdateParameters = new PelvevanParameters() };
        action.UpdateParameters.Parameters.Add(new PelvevanParameter { Name = "Country", Value = "NL" });
        var view = Render<UpdateActionEditComponent>(app.SolutionName, p => p.Add(x => x.UpdateAction, action));

        // Opens the drop-down and picks Supplier with a mouse-down; the action passed in is edited
        // in place, so TargetName changes and the Country value set for Customer is cleared.
        view.Find(".e-ddl-value").Click();
        view.FindAll("li.e-list-item").Single(x => x.TextContent.Trim() == "Supplier").MouseDown();

        Assert.Equal("Supplier", action.TargetName);
        Assert.Empty(action.UpdateParameters.Parameters);
    }
}
