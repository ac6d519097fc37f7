using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Actions;
using Pelvevan.Models.PelvevanModels;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.InputActions;

/// <summary>
/// Edits a user input form: its title and the fields the user fills in, which become variables for the following actions.
/// </summary>
public partial class InputActionEditPopup : PelvevanSolutionComponentBase
{
    [Inject] private IActionEditService actionEditService { get; set; } = null!;

    [Parameter] public InputAction InputAction { get; set; } = null!;

    protected override void OnParametersSet()
    {
        InputAction.Label ??= new();
    }
}
