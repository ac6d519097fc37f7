// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Popups), made for this project.
// Hands its header, content and footer fragments to the enclosing SfDialog, which renders them.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Popups;

public class DialogTemplates : ComponentBase
{
    [CascadingParameter] private SfDialog Dialog { get; set; }

    [Parameter] public RenderFragment Header { get; set; }
    [Parameter] public RenderFragment Content { get; set; }
    [Parameter] public RenderFragment FooterTemplate { get; set; }

    protected override void OnParametersSet() => Dialog?.SetTemplates(this);
}
