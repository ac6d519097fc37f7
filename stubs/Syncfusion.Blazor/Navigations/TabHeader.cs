// Stand-in for Syncfusion Blazor (Syncfusion.Blazor.Navigations), made for this project.
// Gives the enclosing TabItem its header text.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.Navigations;

public class TabHeader : ComponentBase
{
    [CascadingParameter] private TabItem Item { get; set; }

    [Parameter] public string Text { get; set; }

    protected override void OnParametersSet()
    {
        if (Item != null && Item.HeaderText != Text)
        {
            Item.HeaderText = Text;
            Item.HeaderChanged();
        }
    }
}
