// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Grids), made for this project.
// Selection settings of the enclosing SfGrid: EnableToggle lets a click on a selected row
// deselect it; PersistSelection keeps selected rows through searches, sorting and data changes.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Grids;

public class GridSelectionSettings : ComponentBase
{
    [CascadingParameter] private IGrid Grid { get; set; }

    [Parameter] public bool EnableToggle { get; set; } = true;
    [Parameter] public bool PersistSelection { get; set; }

    protected override void OnParametersSet() => Grid?.SetSelectionSettings(this);
}
