using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Dashboard.Grid;

namespace Pelvevan.Blazor.Editor.Components.Solution.GridDashboardComponents.UserDashboard;

/// <summary>
/// Designs a user dashboard: the same grid designer as the business entity dashboards, saving
/// among the solution's user dashboard layouts.
/// </summary>
public partial class UserDashboardEditorComponent : PelvevanSolutionComponentBase
{
    [Parameter] public GridLayoutModel UserGridLayout { get; set; }

    private GridEditState editState;

    protected override void OnParametersSet()
    {
        if (UserGridLayout != null && editState?.GridLayout != UserGridLayout)
        {
            editState = new GridEditState(UserGridLayout);
        }
    }
}
