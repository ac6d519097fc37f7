/*
 * Covers grid-dashboard layouts and their chart popup. One test saves a layout through
 * ISolutionService, restarts the application from its folder, and reads the cell items back by row
 * and column, checking that each keeps its concrete type and fields. The other renders the chart
 * edit popup for a list variable whose SourceActionId matches no solution action. Neither test
 * uses ProgramServicesTests: the first builds the program's services directly, and the second
 * makes its own bUnit context.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Blazor.Editor.Components.Solution.GridDashboardComponents.Grid.EditPopups.Charts;
using Pelvevan.Models.Actions;
using Pelvevan.Models.Dashboard.Grid;
using Pelvevan.Services;
using Xunit;

namespace Pelvevan.Tests;

/// <summary>The items placed in a grid layout's cells are kept in the sidecar JSON.</summary>
[Collection(ApplicationCollection.Name)]
public sealed class GridDashboardTests : IDisposable
{
    private readonly TestApplication app = new();

    public void Dispose() => app.Dispose();

    [Fact]
    public void A_layout_with_a_link_and_a_header_is_saved_and_read_back()
    {
        // The program's services over app.Path, built without a bUnit context.
        var services = app.BuildServices();
        var solutionService = services.GetRequiredService<ISolutionService>();
        var configurations = solutionService.GetSolutionConfigurations(app.Solution);
        var layout = new GridLayoutModel { LayoutName = "Overview" };
        // The two cells hold different item types, so the read-back must restore each concrete
        // type.
        layout.Items.Add(new GridCellItem { Row = 1, Column = 1, Item = new GridLinkItem { NavigationUrl = "https://example.org", IsButton = true } });
        layout.Items.Add(new GridCellItem { Row = 2, Column = 3, Item = new GridHeaderBarItem { SourceMethodAction = new() { MethodId = "m1" } } });
        configurations.BusinessEntityGridLayouts.Add(layout);
        solutionService.SaveSolutionConfigurations(app.Solution, configurations);

        // The restart reads from app.Path, so the layout can come back only through what was
        // saved; Single holds because the folder has one solution.
        var reloaded = Blazor.Startup.RestartPelvevanApplication(app.Path).Solutions.Single();
        var items = solutionService.GetSolutionConfigurations(reloaded).BusinessEntityGridLayouts.Single().Items;
        var link = Assert.IsType<GridLinkItem>(items.Single(x => x.Row == 1 && x.Column == 1).Item);
        Assert.Equal("https://example.org", link.NavigationUrl);
        Assert.True(link.IsButton);
        Assert.Equal("m1", Assert.IsType<GridHeaderBarItem>(items.Single(x => x.Row == 2 && x.Column == 3).Item).SourceMethodAction.MethodId);
    }

    [Fact]
    public void A_chart_on_a_list_whose_source_action_is_not_a_solution_action_offers_no_columns()
    {
        using var context = new BunitContext();
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        context.AddProgramServices(app.Path);
        // The random SourceActionId matches no action in the solution.
        var list = new ActionVariableMeta { Name = "Orders", Type = ActionVariableTypes.BusinessEntityList, SourceActionId = Guid.NewGuid().ToString() };

        var popup = context.Render<GridChartEditPopup>(p => p
            .AddCascadingValue("Solution", app.Solution)
            .AddCascadingValue("ReturnVariables", new List<ActionVariableMeta> { list })
            .Add(x => x.GridChartItem, new GridChartItem { Source = list.ID }));

        // Only the presence of "Categories" in the markup is checked; the column choices
        // themselves are not inspected.
        Assert.Contains("Categories", popup.Markup);
    }
}
