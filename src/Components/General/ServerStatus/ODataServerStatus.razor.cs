/*
 * Renders a clickable icon for the OData endpoint at ServerApiAddress, muted until a click runs
 * UpdateStatus. A click shows a blinking warning icon with "Connecting...", then calls
 * CheckServerStatus. The Status and Message entries of the returned dictionary become the tooltip
 * and a green or red icon. OnParametersSet and each click both bump statusCheckVersion, and a
 * check whose captured number is no longer current discards its result, so a parameter change or a
 * later click wins over an earlier slow check.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Collections.Generic;
using Pelvevan.Blazor.Editor.Services;
using System.Threading.Tasks;
using Pelvevan.Blazor.ExtendedServices;

namespace Pelvevan.Blazor.Editor.Components.General.ServerStatus
{
    /// <summary>
    /// Checks an OData server only on click. <see cref="IODataService.CheckServerStatus"/> takes no
    /// authorization profile and never reports "RequiresAuthorization", so no check asks for
    /// sign-in and the interactive-authorization path below is never taken.
    /// </summary>
    public class ODataServerStatus : PelvevanSolutionComponentBase
    {

        [Parameter]
        public string ServerApiAddress { get; set; }
        [CascadingParameter(Name = "DomainSolutionId")] 
        public string DomainSolutionId { get; set; }
        [Parameter] public string SolutionId { get; set; }
        [Parameter] public string AuthorizationProfileId { get; set; }

        private string serverStatusMessage = "Click to check this OData server.";
        private string iconColor = "text-muted";
        private bool serverStat = false;
        private bool requiresAuthorization;
        private bool authorizing;
        /// <summary>
        /// Shared by OnParametersSet and UpdateStatus as the current-check marker; for example,
        /// with the counter at 3, click A takes 4 and click B takes 5, so A's result is dropped on
        /// arrival because 4 no longer matches.
        /// </summary>
        private int statusCheckVersion;
        private string previousAddress;
        private string previousProfileId;
        private string previousSolutionId;
        [Parameter]
        public string IconClass { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "title", serverStatusMessage);
            builder.AddAttribute(2, "style", "cursor: pointer;");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateStatus(true)));
            builder.AddEventStopPropagationAttribute(4, "onclick", true);
            builder.AddEventPreventDefaultAttribute(5, "onclick", true);
            builder.OpenElement(6, "i");
            // The blinking class is tied to the exact "Connecting..." text set by UpdateStatus, so
            // any other message stops the blink.
            builder.AddAttribute(7, "class", "fas fa-info-circle " + iconColor + " " + IconClass + " " + (serverStatusMessage == "Connecting..." ? "blinking-icon" : ""));
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            // The solution and profile ids are only compared here: a change to any of the three
            // values resets the icon to its unchecked prompt, even though the check itself uses
            // only the address.
            var solutionId = SolutionId ?? DomainSolutionId;
            if (previousAddress == ServerApiAddress && previousProfileId == AuthorizationProfileId && previousSolutionId == solutionId) return;
            previousAddress = ServerApiAddress;
            previousProfileId = AuthorizationProfileId;
            previousSolutionId = solutionId;
            statusCheckVersion++;
            serverStatusMessage = "Click to check this OData server.";
            iconColor = "text-muted";
            requiresAuthorization = false;
        }

        private async Task UpdateStatus(bool clicked)
        {
            // The authorizing flag blocks clicks only during the interactive path; ordinary checks
            // can overlap and are sorted out by the version number.
            if (authorizing) return;
            // Always false here: no result sets requiresAuthorization (see the class summary).
            var allowInteractiveAuthorization = clicked && requiresAuthorization;
            var currentVersion = ++statusCheckVersion;
            iconColor = "text-warning";
            serverStatusMessage = "Connecting...";
            // Renders the connecting state before the awaited check starts.
            await InvokeAsync(StateHasChanged);
            Dictionary<string, string> result;
            if (allowInteractiveAuthorization)
            {
                authorizing = true;
                try
                {
                    var operation = await AuthorizationOperations.RunAsync(() => odataService.CheckServerStatus(ServerApiAddress));
                    if (currentVersion != statusCheckVersion) return;
                    if (!operation.Succeeded)
                    {
                        // When the problem allows sign-in, the icon stays in the state that asks
                        // for another click; otherwise the problem's message or a fallback text is
                        // shown in red.
                        requiresAuthorization = operation.Problem?.CanSignIn == true;
                        iconColor = requiresAuthorization ? "text-warning" : "text-danger";
                        serverStatusMessage = requiresAuthorization ? "Sign-in was not completed. Click to authorize this OData domain." : operation.Problem?.Message ?? "Unable to check this OData domain.";
                        return;
                    }
                    result = operation.Value;
                }
                finally { authorizing = false; }
            }
            else
            {
                result = await odataService.CheckServerStatus(ServerApiAddress);
                if (currentVersion != statusCheckVersion) return;
            }
            // Only a result carrying Status changes the display.
            if (result.ContainsKey("Status"))
            {
                // A Status that does not parse as a boolean, such as "yes", leaves stat false and
                // is shown as unreachable, while "True" or "false" parse regardless of case.
                _ = bool.TryParse(result["Status"], out var stat);
                this.serverStat = stat;
                serverStatusMessage = result["Message"];
                // CheckServerStatus never returns "RequiresAuthorization": this stays false.
                requiresAuthorization = result.TryGetValue("RequiresAuthorization", out var authorizationRequired) && bool.TryParse(authorizationRequired, out var requiresSignIn) && requiresSignIn;
                if (this.serverStat) iconColor = "text-success";
                else iconColor = requiresAuthorization ? "text-warning" : "text-danger"; 
            }
        }

        [Inject] private Pelvevan.Blazor.ExtendedServices.IInteractiveAuthorizationOperations AuthorizationOperations { get; set; }
        [Inject] private IODataService odataService { get; set; }
    }
}
