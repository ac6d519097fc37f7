/*
 * Edits an authorization profile. Name edits are reported to the parent through OnChanged. Type
 * and settings edits clear the flag that asks for a settings validation, and ValidateSettings sets
 * that flag again.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Pelvevan.Models.Authorizations;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.Authorizations
{
    public partial class AuthorizationProfileEditor : PelvevanSolutionComponentBase
    {
        private bool validationRequested;

        [Parameter]
        public AuthorizationProfile Profile { get; set; }
        [Parameter]
        public string SolutionId { get; set; }
        [Parameter]
        public EventCallback OnChanged { get; set; }

        private async Task NameChanged(string value)
        {
            Profile.Name = value;
            await OnChanged.InvokeAsync();
        }

        private void TypeChanged(AuthorizationType value)
        {
            Profile.Type = value;
            // A type that needs no user authorization is forced to PerApp scope, so PerUser cannot
            // remain set.
            if (!Profile.RequiresUserAuthorization)
            {
                Profile.Scope = AuthorizationScope.PerApp;
            }
            // Changing the type clears any earlier validation request.
            validationRequested = false;
        }

        private void SettingsChanged()
        {
            validationRequested = false;
            StateHasChanged();
        }

        private void ValidateSettings()
        {
            validationRequested = true;
        }
    }
}
