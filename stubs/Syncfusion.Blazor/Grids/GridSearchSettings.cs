// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Grids), made for this project.
// The fields the enclosing SfGrid's toolbar search looks in (by default, every column's Field).
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Grids;

public class GridSearchSettings : ComponentBase
{
    [CascadingParameter] private IGrid Grid { get; set; }

    [Parameter] public string[] Fields { get; set; }

    protected override void OnParametersSet() => Grid?.SetSearchSettings(this);
}
