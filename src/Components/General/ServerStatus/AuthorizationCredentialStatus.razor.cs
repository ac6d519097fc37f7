/*
 * Shows an info icon whose color and tooltip say whether unexpired credentials are stored for the
 * selected authorization profile, without contacting the server. OnParametersSetAsync recomputes
 * the status only when the profile id, solution id or domain type changes. A click calls Refresh,
 * which clears the remembered profile id so the same check runs again. The version counter lets a
 * newer check win over an older one that is still awaiting the authorizer.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Pelvevan.Models.Authorizations;
using Pelvevan.Services;
using Pelvevan.Services.Authorizations;

namespace Pelvevan.Blazor.Editor.Components.General.ServerStatus
{
    public class AuthorizationCredentialStatus : PelvevanSolutionComponentBase
    {
        private string message = "No authorization selected.";
        private string color = "text-muted";
        private string previousProfileId;
        private string previousSolutionId;
        private string previousDomainType;
        /// <summary>
        /// Incremented at the start of every check that passes the change guard; a check whose
        /// captured number no longer matches drops its result.
        /// </summary>
        private int version;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "title", message + " Click to refresh status.");
            builder.AddAttribute(2, "role", "status");
            builder.AddAttribute(3, "aria-label", message);
            builder.AddAttribute(4, "style", "cursor:pointer");
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Refresh));
            builder.AddEventStopPropagationAttribute(6, "onclick", true);
            builder.OpenElement(7, "i");
            builder.AddAttribute(8, "class", "fas fa-info-circle " + color);
            builder.CloseElement();
            builder.CloseElement();
        }

        [Parameter] public string AuthorizationProfileId { get; set; }
        [Parameter] public string SolutionId { get; set; }
        [Parameter] public string DomainType { get; set; }
        [CascadingParameter(Name = "DomainAuthorizations")] public SolutionAuthorizations Authorizations { get; set; }
        [CascadingParameter(Name = "DomainSolutionId")] public string CascadedSolutionId { get; set; }

        protected override async Task OnParametersSetAsync()
        {
            // An explicit SolutionId parameter takes precedence over the cascaded one.
            var solutionId = SolutionId ?? CascadedSolutionId;
            if (previousProfileId == AuthorizationProfileId && previousSolutionId == solutionId && previousDomainType == DomainType) return;
            previousProfileId = AuthorizationProfileId;
            previousSolutionId = solutionId;
            previousDomainType = DomainType;
            // Taken before the early returns below, so clearing the profile also invalidates any
            // check still in flight.
            var currentVersion = ++version;
            color = "text-muted";
            message = "No authorization selected.";

            if (string.IsNullOrWhiteSpace(AuthorizationProfileId)) return;
            // A missing cascaded Authorizations object is treated the same as a profile id that is
            // not in the list.
            var profile = Authorizations?.Profiles.FirstOrDefault(item => item.ProfileId == AuthorizationProfileId);
            if (profile is null) { message = "The selected authorization profile is unavailable."; return; }

            try
            {
                var hasCredentials = await Authorizer.HasUnexpiredCredentialsAsync(solutionId, profile, UserService.GetLoggedInUser()?.LoggedInUserID.ToString());
                // For example, a click during this await bumps version from 2 to 3, so the check
                // holding 2 returns here and leaves the newer result in place.
                if (currentVersion != version) return;
                color = hasCredentials ? "text-success" : "text-warning";
                message = hasCredentials ? $"{DomainType} credentials are present and unexpired. Server connection was not checked." : $"{DomainType} credentials are missing or expired.";
            }
            catch (Exception)
            {
                if (currentVersion != version) return;
                // A failed lookup shows the warning color rather than a red one.
                color = "text-warning"; message = $"{DomainType} credential status is unavailable.";
            }
        }

        private async Task Refresh() { previousProfileId = null; await OnParametersSetAsync(); }

        [Inject] private IUserService UserService { get; set; }
        [Inject] private OutgoingAuthorizationService Authorizer { get; set; }
    }
}
