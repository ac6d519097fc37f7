/*
 * Code-behind for a status icon that picks a Bootstrap-style color class from IsError, sets its
 * message and re-renders whenever parameters arrive. A click refreshes that same state and then
 * raises OnStatusClick so the parent can react.
 */
using Microsoft.AspNetCore.Components;
using Pelvevan.Services.EditorServices;

namespace Pelvevan.Blazor.Editor.Components.Solution.Actions
{
    public partial class ActionConfirmationStatus : PelvevanSolutionComponentBase
    {
        [Parameter] public string ConnectionString { get; set; } = null;
        [Parameter] public string IconClass { get; set; } = null;
        [Parameter] public bool IsError { get; set; }

        [Parameter] public EventCallback OnStatusClick { get; set; }

        private string iconColor;

        private string serverStatusMessage = "Name or Source Error";

        protected override async Task OnParametersSetAsync()
        {
            await UpdateStatus();
        }

        private async Task UpdateStatus()
        {
            if (IsError)
            {
                iconColor = "text-danger";
            }
            else
            {
                iconColor = "text-warning";
            }
            serverStatusMessage = "Name or Source Error";

            // InvokeAsync runs StateHasChanged on the renderer's dispatcher, so the call stays
            // valid even when the caller is not on that context.
            await InvokeAsync(StateHasChanged);
        }

        private async Task StatusClicked()
        {
            // The state is refreshed before the parent is notified, so the icon color already
            // matches the current IsError when the parent's handler runs.
            await UpdateStatus();

            await OnStatusClick.InvokeAsync();
        }
    }
}
