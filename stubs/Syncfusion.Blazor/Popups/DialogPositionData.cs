// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Popups), made for this project.
// Places the enclosing SfDialog: X is left/center/right or a pixel offset, Y is top/center/bottom
// or a pixel offset.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Popups;

public class DialogPositionData : ComponentBase
{
    [CascadingParameter] private SfDialog Dialog { get; set; }

    [Parameter] public string X { get; set; }
    [Parameter] public string Y { get; set; }

    protected override void OnParametersSet() => Dialog?.SetPosition(this);
}
