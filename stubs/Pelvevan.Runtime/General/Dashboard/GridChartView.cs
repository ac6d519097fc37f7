// Stand-in for the Pelvevan runtime's grid dashboard chart, which this project does not contain.
// It shows what the chart was given (its series and categories), so the chart editor opens.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Dashboard.Grid;

namespace Pelvevan.Blazor.Components.General.Dashboard;

public class GridChartView : ComponentBase
{
    [Parameter] public GridChartItem GridChartItem { get; set; }

    /// <summary>Shown inside the editor (the runtime would not load data then).</summary>
    [Parameter] public bool EditMode { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pelvevan-runtime-standin border rounded p-2");
        builder.AddAttribute(2, "data-standin", nameof(GridChartView));
        builder.AddContent(3, "Chart" + (EditMode ? " (preview)" : "") + ": "
            + (GridChartItem?.ChartSeries?.Count ?? 0) + " series, "
            + (GridChartItem?.ChartCategories?.Count ?? 0) + " categories");
        builder.CloseElement();
    }
}
