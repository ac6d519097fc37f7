/*
 * Drives the "test connection" action for one authorization profile. On first render it loads a JS
 * module and attaches its popup helper to the test button. Test checks who is signed in, takes a
 * JSON snapshot of the profile and runs a server test. If that test needs a login, it opens a
 * login ticket in the popup and waits up to eleven minutes, then tests again if the profile and
 * user are unchanged. The lifetime token ties all waits to the component, and DisposeAsync
 * releases the JS handles.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using Pelvevan.Models.Authorizations;
using Pelvevan.Services;
using Pelvevan.Services.Authorizations;
using Syncfusion.Blazor.Buttons;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.Authorizations
{
    public partial class AuthorizationConnectionTest : IAsyncDisposable
    {
        private bool busy;
        /// <summary>
        /// Cancelled in DisposeAsync so that any pending server test or popup wait stops when the
        /// component goes away.
        /// </summary>
        private readonly CancellationTokenSource lifetime = new CancellationTokenSource();
        private ElementReference testButton;
        private IJSObjectReference module;
        private IJSObjectReference popup;
        private AuthorizationTestResult result;

        [Inject]
        private IJSRuntime JS { get; set; }
        [Inject]
        private NavigationManager Navigation { get; set; }
        [Inject]
        private IServiceProvider Services { get; set; }

        [Parameter]
        public AuthorizationProfile Profile { get; set; }
        [Parameter]
        public string SolutionId { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                module = await JS.InvokeAsync<IJSObjectReference>("import", new Uri(new Uri(Navigation.BaseUri), "_content/Pelvevan.Blazor.Editor/authorizationPopup.js").AbsoluteUri);
                popup = await module.InvokeAsync<IJSObjectReference>("connect", testButton);
                // Changes made in OnAfterRenderAsync do not render by themselves, so a re-render
                // is requested once both JS references are set.
                StateHasChanged();
            }
        }

        private async Task Test()
        {
            busy = true;
            result = null;
            try
            {
                try
                {
                    var userService = Services.GetRequiredService<IUserService>();
                    var loggedInUser = userService.GetLoggedInUser();
                    // A partner session counts as signed in here, even with no application user.
                    if (loggedInUser == null && userService.GetLoggedInPartner() == null)
                    {
                        result = new AuthorizationTestResult { Message = "Sign in to the application before testing a profile." };
                        return;
                    }
                    if (Profile.Scope == AuthorizationScope.PerUser && loggedInUser == null)
                    {
                        result = new AuthorizationTestResult
                        {
                            Message = "PerUser authorization requires a signed-in application user. Use a PerApp profile for shared authorization."
                        };
                        return;
                    }

                    var service = Services.GetRequiredService<OutgoingAuthorizationService>();
                    // The JSON round trip gives a separate copy of the profile, so edits made
                    // while waiting do not change what is tested; the serialized text is kept to
                    // detect those edits later.
                    var signature = JsonConvert.SerializeObject(Profile);
                    var profile = JsonConvert.DeserializeObject<AuthorizationProfile>(signature);
                    // This stays null for a partner session, and the service receives null as the
                    // user.
                    var user = loggedInUser?.LoggedInUserID.ToString();
                    result = await service.TestAsync(SolutionId, profile, user, lifetime.Token);
                    if (!result.RequiresLogin)
                    {
                        return;
                    }

                    // The prefix keeps user and partner identities apart, for example "user:42"
                    // against "partner:42".
                    var actorKey = loggedInUser != null
                        ? "user:" + loggedInUser.LoggedInUserID
                        : "partner:" + userService.GetLoggedInPartner().CurrentPartner;
                    var loginTicket = service.CreateLoginTicket(SolutionId, profile, user, Navigation.BaseUri, actorKey);
                    result = new AuthorizationTestResult { Message = "Complete sign-in in the authorization window. The test will continue automatically." };
                    // Pushes the waiting message to the UI before the popup wait, which can take
                    // minutes.
                    StateHasChanged();
                    // Cancels on component disposal or after 11 minutes, whichever comes first;
                    // using disposes it when Test returns.
                    using var timeout = CancellationTokenSource.CreateLinkedTokenSource(lifetime.Token);
                    timeout.CancelAfter(TimeSpan.FromMinutes(11));
                    var outcome = await popup.InvokeAsync<string>("waitForAuthorization", timeout.Token, loginTicket);
                    if (outcome != "success")
                    {
                        result = new AuthorizationTestResult
                        {
                            Message = outcome == "blocked"
                                ? "Allow popups for this application, then click Test connection again."
                                : "Authorization was cancelled, failed, or expired. Click Test connection to try again."
                        };
                        return;
                    }
                    // The saved snapshot is compared with the current profile and signed-in user.
                    // For a partner session both user values are null, so only profile edits cause
                    // a retry.
                    if (signature != JsonConvert.SerializeObject(Profile) || userService.GetLoggedInUser()?.LoggedInUserID.ToString() != user)
                    {
                        result = new AuthorizationTestResult { Message = "Settings or the signed-in user changed. Click Test connection again." };
                        return;
                    }
                    // The test reruns with the same snapshot now that sign-in has completed.
                    result = await service.TestAsync(SolutionId, profile, user, lifetime.Token);
                }
                catch (Exception)
                {
                    // This catches every failure, including cancellation, and replaces any earlier
                    // result with a generic message.
                    result = new AuthorizationTestResult { Message = "Unable to start the test. Check server configuration and sign in again." };
                }
            }
            finally
            {
                // Once lifetime is cancelled, DisposeAsync owns the popup and closes it, so this
                // step is skipped.
                if (popup != null && !lifetime.IsCancellationRequested)
                {
                    // The JS call fails with JSDisconnectedException when the browser connection
                    // is gone, and there is nothing left to close then.
                    try { await popup.InvokeVoidAsync("close"); }
                    catch (JSDisconnectedException) { }
                }
                busy = false;
            }
        }

        public async ValueTask DisposeAsync()
        {
            // Cancelling first makes an in-flight Test stop waiting, and its finally block then
            // leaves the popup alone.
            lifetime.Cancel();
            try
            {
                if (popup != null)
                {
                    // The JS helper's own dispose runs before the .NET reference to it is
                    // released.
                    await popup.InvokeVoidAsync("dispose");
                    await popup.DisposeAsync();
                }
                if (module != null)
                {
                    await module.DisposeAsync();
                }
            }
            catch (JSDisconnectedException) { }
            lifetime.Dispose();
        }
    }
}
