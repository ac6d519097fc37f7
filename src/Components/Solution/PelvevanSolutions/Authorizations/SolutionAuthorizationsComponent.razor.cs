/*
 * Edits a solution's authorization profiles through a dialog backed by a single draft object. Add
 * and edit load the draft and open the dialog. Save validates the draft against the other
 * profiles, clears the active authorization when an existing OpenIddict-token profile has changed,
 * and then commits through the draft. Clearing looks up the user and outgoing-authorization
 * services on each call and reports problems in resetMessage instead of throwing. A new
 * Authorizations object resets all dialog and delete state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Pelvevan.BusinessControllers;
using Pelvevan.Models.Authorizations;
using Pelvevan.Services;
using Pelvevan.Services.Authorizations;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.Authorizations
{
    public partial class SolutionAuthorizationsComponent : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// The one draft is reused for every add and edit; it holds the pending profile until Save
        /// succeeds or Cancel runs.
        /// </summary>
        private readonly AuthorizationProfileDraft draft = new AuthorizationProfileDraft();
        /// <summary>
        /// Remembers which Authorizations instance was last seen, so OnParametersSet can tell when
        /// a different object arrives.
        /// </summary>
        private SolutionAuthorizations loadedProfiles;
        private List<string> errors = new List<string>();
        /// <summary>
        /// The profile waiting for delete confirmation; opening the dialog or receiving new
        /// parameters clears it.
        /// </summary>
        private AuthorizationProfile deleteCandidate;
        private bool dialogVisible;
        private string resetMessage;
        private AuthorizationProfile originalProfile;

        [Inject]
        private IServiceProvider Services { get; set; }

        [Parameter]
        public SolutionAuthorizations Authorizations { get; set; }

        [Parameter]
        public string SolutionId { get; set; }

        protected override void OnParametersSet()
        {
            // This compares references, so passing the same instance again after changing it in
            // place does not reset the dialog.
            if (loadedProfiles != Authorizations)
            {
                Cancel();
                deleteCandidate = null;
                loadedProfiles = Authorizations;
            }
        }

        private void AddProfile()
        {
            draft.Add(Authorizations);
            OpenDialog();
        }

        private void EditProfile(AuthorizationProfile profile)
        {
            // Adding never sets originalProfile, so it stays null; save validation then keeps
            // every existing profile, and no token clear runs.
            originalProfile = profile;
            draft.Edit(profile);
            OpenDialog();
        }

        private void OpenDialog()
        {
            errors.Clear();
            deleteCandidate = null;
            dialogVisible = true;
        }

        private async Task SaveProfile()
        {
            // The profile being edited is left out so its old version is not checked against the
            // draft. Editing one of three profiles validates the other two plus the draft.
            var validationSource = new SolutionAuthorizations();

            foreach (var profile in Authorizations.Profiles)
            {
                if (profile != originalProfile)
                {
                    validationSource.Profiles.Add(profile);
                }
            }

            validationSource.Profiles.Add(draft.Profile);
            errors = AuthorizationProfileValidation.Validate(validationSource);

            if (errors.Count > 0)
            {
                return;
            }

            // Any difference between the JSON serializations of the original and the draft counts
            // as a change.
            var clearCompromisedToken = originalProfile?.Type == AuthorizationType.OpenIddictToken &&
                                        JsonConvert.SerializeObject(originalProfile) != JsonConvert.SerializeObject(draft.Profile);

            // If clearing fails, nothing is saved and the dialog stays open with resetMessage
            // explaining why.
            if (!clearCompromisedToken || await ClearAuthorization(originalProfile))
            {
                if (draft.Save(Authorizations, out var saveErrors))
                {
                    dialogVisible = false;
                    errors.Clear();
                    originalProfile = null;
                }
                else
                {
                    errors = saveErrors;
                }
            }
        }

        private void Cancel()
        {
            dialogVisible = false;
            draft.Cancel();
            errors.Clear();
            originalProfile = null;
            resetMessage = null;
        }

        private void DeleteProfile()
        {
            Authorizations.Profiles.Remove(deleteCandidate);
            deleteCandidate = null;
        }

        private async Task ClearActiveAuthorization()
        {
            // Acts on the profile currently open for editing.
            if (await ClearAuthorization(originalProfile))
            {
                resetMessage = "Active authorization cleared for all users. The next connection will authorize again.";
            }
        }

        private async Task<bool> ClearAuthorization(AuthorizationProfile profile)
        {
            try
            {
                var userService = Services.GetRequiredService<IUserService>();
                var loggedInUser = userService.GetLoggedInUser();
                var loggedInPartner = userService.GetLoggedInPartner();

                // Either a signed-in user or a partner is enough here; the per-user check below
                // then requires an actual user.
                if (loggedInUser == null && loggedInPartner == null)
                {
                    resetMessage = "Sign in to the application before resetting authorization.";
                    return false;
                }

                if (profile.Scope == AuthorizationScope.PerUser && loggedInUser == null)
                {
                    resetMessage = "Per-user authorization requires a signed-in application user.";
                    return false;
                }

                var resetService = Services.GetRequiredService<OutgoingAuthorizationService>();

                // Clears the profile first, then resets. The user id is null when only a partner
                // is signed in.
                await resetService.ClearProfileAsync(SolutionId, profile);

                await resetService.ResetAsync(
                    SolutionId,
                    profile,
                    loggedInUser?.LoggedInUserID.ToString());

                return true;
            }
            catch (Exception)
            {
                // Any failure in the lookups or either call becomes false, with one generic
                // message.
                resetMessage = "Authorization could not be reset. Try again or check the server logs.";
                return false;
            }
        }

        /// <summary>
        /// First throws if no option matches the profile's type; ProviderName works the same way
        /// for providers.
        /// </summary>
        private static string TypeName(AuthorizationProfile profile)
            => AuthorizationEditorOptions.Types.First(option => option.Value == profile.Type).Text;

        private static string ProviderName(AuthorizationProfile profile)
            => AuthorizationEditorOptions.Providers.First(option => option.Value == profile.Provider).Text;
    }
}
