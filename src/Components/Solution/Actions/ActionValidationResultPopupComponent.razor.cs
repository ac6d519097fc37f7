using Microsoft.AspNetCore.Components;
using Pelvevan.Core;
using Pelvevan.Models.Actions;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    /// <summary>
    /// Lists the validation errors of an action's whole flow (IAction.ValidateAll), one group per
    /// action that has errors. With IsPublish it explains that publishing waits for them.
    /// </summary>
    public partial class ActionValidationResultPopupComponent : PelvevanSolutionComponentBase
    {
        [Parameter] public bool ShowDialog { get; set; }

        [Parameter] public IAction Action { get; set; }

        [Parameter] public bool IsPublish { get; set; }

        [Parameter] public string HeaderText { get; set; }

        [Parameter] public EventCallback OnDialogClose { get; set; }

        private List<PelvevanActionResult> failedResults = new();

        protected override void OnParametersSet()
        {
            failedResults = ShowDialog && Action != null
                ? Action.ValidateAll().Where(x => x.Errors != null && x.Errors.Count > 0).ToList()
                : new List<PelvevanActionResult>();
        }

        private static bool IsBlocking(Error error) => error.ErrorType == ErrorType.Error || error.ErrorType == ErrorType.Failure;

        private static string ActionTitle(PelvevanActionResult result) => result.ResultObject is IAction action
            ? $"{action.DisplayName}: {action.Name}"
            : result.MainMessage;

        private Task Close() => OnDialogClose.InvokeAsync();
    }
}
