// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Grids), made for this project.
// Hands its GridColumn children to the enclosing SfGrid, which renders them once for the header
// row and once per data row.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Grids;

public class GridColumns : ComponentBase
{
    [CascadingParameter] private IGrid Grid { get; set; }

    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void OnParametersSet() => Grid?.SetColumns(ChildContent);
}
