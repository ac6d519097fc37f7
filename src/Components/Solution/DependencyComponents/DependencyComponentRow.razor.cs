/*
 * Shows one dependency as a row whose checkbox selects or clears that dependency's children and
 * then tells the parent through OnChange. When parameters arrive, Blazor runs OnParametersSet
 * before OnParametersSetAsync: the first fills in the expand state, the second may hide the
 * checkbox. ShowAsSuggestion marks dependencies that are suggested but not yet selected.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Models.EditModel;
using Pelvevan.Models.EditModel.Controller;
using Pelvevan.Services;

namespace Pelvevan.Blazor.Editor.Components.Solution.DependencyComponents;

public partial class DependencyComponentRow : PelvevanSolutionComponentBase
{
    /// <summary>
    /// Null means unset; OnParametersSet then copies DefaultExpandChildren, so by default the row
    /// starts expanded.
    /// </summary>
    [Parameter] public bool? ExpandChildren { get; set; }
    [Parameter] public bool DefaultExpandChildren { get; set; } = true;

    [Parameter] public bool IsCheckboxDisplayed { get; set; } = true;
    [Parameter] public bool DisableSystamLevelSelection { get; set; } = true;

    [Parameter] public PelvevanDependencyEditModel? Dependency { get; set; }
    [Parameter] public EventCallback OnChange { get; set; }

    [CascadingParameter(Name = "EntityDependencyService")]
    public IEntityDependencyService EDS { get; set; } = null!;

    [CascadingParameter(Name = "Dependencies")]
    public List<PelvevanDependencyEditModel>? Dependencies { get; set; }

    private bool showControllerPopup = false;

    protected override void OnParametersSet()
    {
        if (ExpandChildren == null)
        {
            ExpandChildren = DefaultExpandChildren;
        }
    }

    private async Task SelectionChanged(ChangeEventArgs args)
    {
        // The checkbox value is cast to bool; Dependency must be set, or this throws.
        Dependency!.ToggleChildren((bool)args.Value!);

        // Notify the parent that the selection has changed
        await OnChange.InvokeAsync();
    }

    private void ShowControllerInUsed(MouseEventArgs e)
    {
        showControllerPopup = true;
    }

    private bool ShowAsSuggestion()
    {
        // A suggested dependency already selected in another place gives false, so it isn't shown
        // as a suggestion.
        return Dependency!.IsSuggestedForSelection && !Dependency!.IsSelected
                && !Dependency!.IsSelectedSomewhereElse;
    }

    protected override async Task OnParametersSetAsync()
    {
        // Hides the checkbox only when it is shown, system-level selection is disabled, and the
        // model is a BusinessControllerEditModel with Level "System".
        if (IsCheckboxDisplayed)
        {
            if (DisableSystamLevelSelection)
            {
                if (Dependency?.Model is BusinessControllerEditModel be)
                {
                    if (be.Level == "System")
                    {
                        IsCheckboxDisplayed = false;
                    }
                }
            }
        }
    }
}
