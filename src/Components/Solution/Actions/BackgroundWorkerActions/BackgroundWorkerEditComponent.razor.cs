/*
 * Backs an editor for a single background action. When parameters arrive, it collects the
 * solution's background actions, and it supplies enum names for the worker-type and recurrence
 * selectors. It also computes the earliest allowed end time from the recurrence settings.
 * Publishing runs the action's validation and sets its Published flag from the result, then shows
 * either a success toast or the validation popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Pelvevan.Blazor.Editor.Components.Solution.Actions.ActionServices;
using Pelvevan.Core;
using Pelvevan.Models.Actions;
using Pelvevan.Services;
using Syncfusion.Blazor.DropDowns;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions.BackgroundWorkerActions;

public partial class BackgroundWorkerEditComponent : PelvevanSolutionComponentBase
{
    [Inject] private IActionService actionService { get; set; } = null!;
    [Inject] private IToastService toastService { get; set; } = null!;
    [Inject] private IActionTemplateService actionTemplateService{ get; set; } = null!;
    [Inject] private ISolutionService solutionService{ get; set; } = null!;
    [Parameter]
    public BackgroundAction BackgroundAction { get; set; }
    protected override void OnParametersSet()
    {
        // The list is rebuilt on every parameter set, so it follows the current Solution; only
        // BackgroundAction instances from the configuration's actions are kept.
        var actions = solutionService.GetSolutionConfigurations(Solution).Actions.ToList();
        ActionList = new List<IAction>();
        foreach (var action in actions)
        {
            if (action is BackgroundAction)
            {
                ActionList.Add(action);
            }
        }
    }
    List<IAction> ActionList; 
    private List<string> GetBackGroundWorkerTypes()
    {
        // Enum.GetNames returns the names in the enum's value order, which is the order the
        // selector lists them.
        var workerTypes = Enum.GetNames(typeof(BackgroundWorkerType)).ToList();
        return workerTypes;
    }
    private List<string> GetBackGroundRecurrentTypes()
    {
        var workerTypes = Enum.GetNames(typeof(BackgroundWorkerRecurrentTypes)).ToList();
        return workerTypes;
    }

    private void BackgroundWorkerTypeSelected()
    {
        // Changing the worker type clears both dates, so dates chosen for the previous type do not
        // carry over.
        BackgroundAction.StartAt = default;
        BackgroundAction.EndAt = default;
    }

    private List<string> GetRecurrentTimeSpan()
    {
        var timeSpan =
            new List<string>()
            {
                "Minutes",
                "Hours",
                "Days",
                "Weeks",
                "Months"
            };
        return timeSpan;
    }

    private DateTime GetEndTimeMin()
    {
        // Converts the recurrence interval to minutes, with fixed lengths of 30 days for months
        // and 360 days for years. For example, RecurrentValue 2 with Hours gives 120 minutes, so
        // the minimum end is two hours from now.
        int min = BackgroundAction.RecurrentValue; 
        switch (BackgroundAction.RecurrentType)
        {
            case BackgroundWorkerRecurrentTypes.Minutes:
                min = min;
                break;
            case BackgroundWorkerRecurrentTypes.Hours: min *= 60;
                break;
            case BackgroundWorkerRecurrentTypes.Days: min *= 60*24;
                break;
            case BackgroundWorkerRecurrentTypes.Weeks: min *= 7*60*24;
                break;
            case BackgroundWorkerRecurrentTypes.Months: min *= 30*60*24;
                break;
            case BackgroundWorkerRecurrentTypes.Years: min *= 360*60*24;
                break;
        }
        return DateTime.Now.AddMinutes(min);
    }

    private bool isLoading = false;

    private async Task Publish()
    {
        isLoading = true;
        // Renders the loading state before validation runs.
        StateHasChanged();
        if (Validate())
        {
            BackgroundAction.Published = true;
            toastService.ShowSuccess("Action published");
        }
        else
        {
            BackgroundAction.Published = false;
            showValidationPopup = true;
        }
        isLoading = false;
    }
    private bool Validate()
    {
        foreach (var result in BackgroundAction.ValidateAll())
        {
            // A single Critical or Error entry in any result makes the whole action invalid;
            // errors of other types do not block publishing.
            if (result.Errors.Any(x=>x.ErrorType == ErrorType.Critical|| x.ErrorType == ErrorType.Error))
            {
                return false;
            }
        }

        return true;
    }
    private bool showValidationPopup = false;
}
