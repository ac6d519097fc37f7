/*
 * Serves as the editor's layout. It sets the page title and injects the editor stylesheets, adding
 * dark-theme sheets when the user's preferences call for them. The routed page body, a Syncfusion
 * dialog provider and an outgoing authorization panel are shown only to users in the Partner or
 * PartnerOnly role; everyone else sees a login component. A toast container sits at the bottom
 * right. Editor notifications are turned into toasts, and theme changes update the stored
 * preferences and trigger a re-render. User preferences are reloaded from a per-user cookie each
 * time parameters are set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Blazored.Toast;
using Blazored.Toast.Configuration;
using Blazored.Toast.Services;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Pelvevan.Blazor.Models;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Blazor.Components.Shared;
using Pelvevan.Blazor.Components.User;
using Syncfusion.Blazor.Popups;

namespace Pelvevan.Blazor.Editor.Components.Shared
{
    public class GraphEditorLayout : LayoutComponentBase, IDisposable
    {
        [Inject]
        private IPelvevanJsHandler jsHandler { get; set; }

        [Inject]
        private IPelvevanCookieService pelvevanCookieService { get; set; }

        [Inject]
        private AuthenticationStateProvider authStateProvider { get; set; }

        [Inject]
        private UserPreferences userPreferences { get; set; }

        [Inject]
        private IToastService toastService { get; set; }

        [Inject]
        private IAppState appState { get; set; }

        [Inject]
        private IEditorAppState editorAppState { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PageTitle>(0);
            __builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder =>
            {
                titleBuilder.AddContent(2, "Pelvevan Editor Blazor");
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(3, "\n");
            __builder.OpenComponent<HeadContent>(4);
            __builder.AddAttribute(5, "ChildContent", (RenderFragment)(headBuilder =>
            {
                headBuilder.AddMarkupContent(6, "<link href=\"_content/Pelvevan.Blazor.Editor/pelvevanEditorStyle.css\" rel=\"stylesheet\">\n    <link href=\"_content/Pelvevan.Blazor.Editor/graphStyle.css\" rel=\"stylesheet\">\n\n\n    <link href=\"_content/Pelvevan.Blazor.Editor/jquery/jqueryUi/jquery-ui.css\" rel=\"stylesheet\">");
                // Because && binds tighter than ||, the dark sheets load for "Dark", or for "Auto"
                // only when SystemIsDarkMode is true. If the preferences are null, only the light
                // sheets are emitted.
                if (userPreferences != null && (userPreferences.Theme == "Dark" || userPreferences.Theme == "Auto" && userPreferences.SystemIsDarkMode))
                {
                    headBuilder.AddMarkupContent(7, "<link href=\"_content/Pelvevan.Blazor.Editor/graphStyleDarkTheme.css\" rel=\"stylesheet\">\n        <link href=\"_content/Brism/prism-vsc-dark-plus.css\" rel=\"stylesheet\">");
                }
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(8, "\n\n");
            __builder.OpenComponent<AuthorizeView>(9);
            // AuthorizeView treats this as a comma-separated list, so holding either role is
            // enough.
            __builder.AddComponentParameter(10, "Roles", "Partner, PartnerOnly");
            __builder.AddAttribute(11, "Authorized", (RenderFragment<AuthenticationState>)(context => authorizedBuilder =>
            {
                authorizedBuilder.AddContent(12, Body);
                authorizedBuilder.AddMarkupContent(13, "\n        ");
                authorizedBuilder.OpenComponent<SfDialogProvider>(14);
                authorizedBuilder.CloseComponent();
                authorizedBuilder.AddMarkupContent(15, "\n        ");
                authorizedBuilder.OpenComponent<OutgoingAuthorizationPanel>(16);
                authorizedBuilder.CloseComponent();
            }));
            __builder.AddAttribute(17, "NotAuthorized", (RenderFragment<AuthenticationState>)(NotAuthorizedContext => notAuthorizedBuilder =>
            {
                // A principal that carries an identity gets the login component with
                // RequirePartnerLogin set. A principal without one gets the default login.
                if (NotAuthorizedContext.User.Identity != null)
                {
                    notAuthorizedBuilder.OpenComponent<Login>(18);
                    notAuthorizedBuilder.AddComponentParameter(19, "RequirePartnerLogin", true);
                    notAuthorizedBuilder.CloseComponent();
                }
                else
                {
                    notAuthorizedBuilder.OpenComponent<Login>(20);
                    notAuthorizedBuilder.CloseComponent();
                }
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(21, "\n\n");
            __builder.OpenComponent<BlazoredToasts>(22);
            // At most five toasts are shown at once.
            __builder.AddComponentParameter(23, "MaxToastCount", 5);
            __builder.AddComponentParameter(24, "Position", ToastPosition.BottomRight);
            __builder.CloseComponent();
        }

        /// <summary>
        /// Each subscription here is removed in Dispose. Without that, the app state objects would
        /// keep references to this layout and keep invoking its handlers after disposal.
        /// </summary>
        protected override void OnInitialized()
        {

            editorAppState.OnSuccessNotification += OnSuccessNotification;
            editorAppState.OnErrorNotification += OnErrorNotification;
            appState.OnThemeChange += OnThemeChange;
        }

        /// <summary>
        /// The cookie name is built from the user id the cookie service derives from the auth
        /// state; for example, id "42" reads "Preference:42" through JS interop. A non-empty value
        /// replaces the injected preferences instance with the deserialized one, so later theme
        /// changes modify that copy. An empty or missing cookie keeps the injected instance.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            var authState = await authStateProvider.GetAuthenticationStateAsync();
            string userId = pelvevanCookieService.GetUserId(authState);
            string cookieName = $"Preference:{userId}";
            string jsonCookie = await jsHandler.GetCookie(cookieName);
            if (!string.IsNullOrEmpty(jsonCookie))
            {
                userPreferences = JsonConvert.DeserializeObject<UserPreferences>(jsonCookie);

            }
        }

        /// <summary>
        /// Notification handlers only forward the message text to the toast service as a success or
        /// error toast.
        /// </summary>
        private void OnSuccessNotification(string successMessage)
        {
            toastService.ShowSuccess(successMessage);
        }

        private void OnErrorNotification(string errorMessage)
        {
            toastService.ShowError(errorMessage);
        }

        /// <summary>
        /// The event may be raised outside the renderer's synchronization context, so InvokeAsync
        /// marshals StateHasChanged back onto it. The re-render then re-evaluates the head content
        /// and swaps the dark stylesheets.
        /// </summary>
        private void OnThemeChange(string theme)
        {
            userPreferences.Theme = theme;
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Unsubscribes the same three handlers attached in OnInitialized.
        /// </summary>
        public void Dispose()
        {
            editorAppState.OnSuccessNotification -= OnSuccessNotification;
            editorAppState.OnErrorNotification -= OnErrorNotification;
            appState.OnThemeChange -= OnThemeChange;
        }
    }
}
