// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Popups), made for this project.
// Hands its DialogButton children to the enclosing SfDialog, which renders them in its footer.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Popups;

public class DialogButtons : ComponentBase
{
    [CascadingParameter] private SfDialog Dialog { get; set; }

    [Parameter] public RenderFragment ChildContent { get; set; }

    protected override void OnParametersSet() => Dialog?.SetButtons(ChildContent);
}
