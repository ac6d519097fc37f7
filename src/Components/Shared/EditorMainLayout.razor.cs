/*
 * Builds the editor shell. It sets the page title and the head stylesheets, then shows the menu
 * bar, the routed page and the editor panels to users in the Partner or PartnerOnly roles, and a
 * login view to everyone else. A per-user preference cookie, read in OnParametersSetAsync, and
 * theme-change events set the theme, which decides the stylesheet links in the head. App-state
 * events feed the toast container. A pend event shows a floating save button, and clicking it
 * saves that solution and hides the button. OnInitialized attaches the event handlers and Dispose
 * detaches them.
 */
using Blazored.Toast;
using Blazored.Toast.Configuration;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Pelvevan.Application;
using Pelvevan.Blazor.Components.Shared;
using Pelvevan.Blazor.Components.User;
using Pelvevan.Blazor.Editor.Components.General.BottomLoader;
using Pelvevan.Blazor.Editor.Data;
using Pelvevan.Blazor.ExtendedServices;
using Pelvevan.Blazor.Models;
using Pelvevan.Models;
using Pelvevan.Services;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;

namespace Pelvevan.Blazor.Editor.Components.Shared
{
    public class EditorMainLayout : LayoutComponentBase, IDisposable
    {
        [Inject]
        private IUserService userService { get; set; }
        [Inject]
        private ISolutionService solutionService { get; set; }
        [Inject]
        private IEditorAppState editorAppState { get; set; }
        [Inject]
        private IPelvevanCookieService pelvevanCookieService { get; set; }
        [Inject]
        private AuthenticationStateProvider authStateProvider { get; set; }
        [Inject]
        private IPelvevanJsHandler jsHandler { get; set; }
        [Inject]
        private UserPreferences userPreferences { get; set; }
        [Inject]
        private IToastService toastService { get; set; }
        [Inject]
        private IAppState appState { get; set; }
        [Inject]
        private IEditorAppState editoryAppState { get; set; }

        /// <summary>
        /// Set by a SolutionPended event and cleared by SaveSolution. While it is true,
        /// BuildRenderTree renders the save button.
        /// </summary>
        private bool isSolutionPending = false;

        /// <summary>
        /// Solution looked up by name when a pend event arrives. SaveSolution needs its
        /// configuration ID and then clears it.
        /// </summary>
        private PelvevanSolution solution;

        /// <summary>
        /// Sequence numbers are fixed constants because the renderer diffs by them. The optional
        /// save button keeps 8 to 12 whether or not it is drawn, so the toast container's numbers
        /// never shift.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(title => title.AddContent(0, "Pelvevan Editor Blazor")));
            builder.CloseComponent();

            builder.OpenComponent<HeadContent>(2);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildHeadContent);
            builder.CloseComponent();

            builder.OpenComponent<AuthorizeView>(4);
            // AuthorizeView reads this as a comma-separated list, and a user in any one of the
            // roles counts as authorized.
            builder.AddComponentParameter(5, "Roles", "Partner, PartnerOnly");
            builder.AddComponentParameter(6, "Authorized", (RenderFragment<AuthenticationState>)(context => BuildAuthorizedContent));
            // Only the NotAuthorized branch passes the authentication state on, so the login view
            // can differ by identity.
            builder.AddComponentParameter(7, "NotAuthorized", (RenderFragment<AuthenticationState>)(notAuthorizedContext => content => BuildNotAuthorizedContent(content, notAuthorizedContext)));
            builder.CloseComponent();

            if (isSolutionPending)
            {
                builder.OpenComponent<SfFab>(8);
                builder.AddComponentParameter(9, "Position", FabPosition.BottomRight);
                builder.AddComponentParameter(10, "CssClass", "editor-save e-success");
                builder.AddComponentParameter(11, "IconCss", "fas fa-save");
                builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SaveSolution()));
                builder.CloseComponent();
            }

            builder.OpenComponent<BlazoredToasts>(13);
            // At most five toasts show at once.
            builder.AddComponentParameter(14, "MaxToastCount", 5);
            builder.AddComponentParameter(15, "Position", ToastPosition.BottomRight);
            builder.CloseComponent();
        }

        private void BuildHeadContent(RenderTreeBuilder head)
        {
            head.AddMarkupContent(0, "<link href=\"_content/Pelvevan.Blazor.Editor/pelvevanEditorStyle.css\" rel=\"stylesheet\">");
            // Dark styles apply for theme Dark, or for Auto while the system reports dark mode.
            // For example, Auto with SystemIsDarkMode false keeps the light styles, and so does a
            // null preference object.
            if (userPreferences != null && (userPreferences.Theme == "Dark" || (userPreferences.Theme == "Auto" && userPreferences.SystemIsDarkMode)))
            {
                head.AddMarkupContent(1,
                    "<link href=\"_content/Pelvevan.Blazor.Editor/darkTheme.css\" rel=\"stylesheet\">\n" +
                    "<link href=\"_content/Pelvevan.Blazor.Editor/graphStyleDarkTheme.css\" rel=\"stylesheet\">");
                // Dark Prism theme for highlighted code, added only with the dark stylesheets.
                head.AddMarkupContent(2, "<link href=\"_content/Brism/prism-vsc-dark-plus.css\" rel=\"stylesheet\">");
            }
            // The Monaco editor stylesheet is added for every theme.
            head.AddMarkupContent(3, "<link href=\"_content/BlazorMonaco/lib/monaco-editor/min/vs/editor/editor.main.css\" rel=\"stylesheet\">");
        }

        private void BuildAuthorizedContent(RenderTreeBuilder content)
        {
            content.OpenComponent<MenuBar>(0);
            content.CloseComponent();

            content.OpenElement(1, "main");
            content.OpenElement(2, "article");
            content.AddAttribute(3, "class", "h-100");
            // Body is the routed page inside this layout.
            content.AddContent(4, Body);
            content.CloseElement();
            content.CloseElement();

            content.OpenComponent<BottomLoader>(5);
            content.CloseComponent();
            content.OpenComponent<SfDialogProvider>(6);
            content.CloseComponent();
            content.OpenComponent<OutgoingAuthorizationPanel>(7);
            content.CloseComponent();
        }

        private void BuildNotAuthorizedContent(RenderTreeBuilder content, AuthenticationState notAuthorizedContext)
        {
            // With a non-null identity, the login view is rendered with RequirePartnerLogin set.
            // With none, it gets no parameters.
            if (notAuthorizedContext.User.Identity != null)
            {
                content.OpenComponent<Login>(0);
                content.AddComponentParameter(1, "RequirePartnerLogin", true);
                content.CloseComponent();
            }
            else
            {
                content.OpenComponent<Login>(2);
                content.CloseComponent();
            }
        }

        protected override void OnInitialized()
        {
            // Each handler added here has a matching removal in Dispose. A handler added without
            // one would keep this component subscribed after it is gone.
            editoryAppState.OnSuccessNotification += OnSuccessNotification;
            editoryAppState.OnErrorNotification += OnErrorNotification;
            appState.OnThemeChange += OnThemeChange;
            editorAppState.SolutionPended += OnSolutionPended;
        }

        private void OnSuccessNotification(string successMessage)
        {
            // Both toast handlers forward the app-state message unchanged.
            toastService.ShowSuccess(successMessage);
        }

        private void OnErrorNotification(string errorMessage)
        {
            toastService.ShowError(errorMessage);
        }

        private void OnThemeChange(string theme)
        {
            userPreferences.Theme = theme;
            // The change is written into the current preference object. InvokeAsync queues the
            // re-render on this component's dispatcher, because the event can be raised outside a
            // render, and the re-render rebuilds the head links for the new theme.
            InvokeAsync(StateHasChanged);
        }

        private void OnSolutionPended(string solutionName)
        {
            isSolutionPending = true;
            // If the lookup returns null, the button still appears, but clicking it does nothing.
            solution = solutionService.GetSolution(solutionName);
            InvokeAsync(StateHasChanged);
        }

        protected override async Task OnParametersSetAsync()
        {
            AuthenticationState authState = await authStateProvider.GetAuthenticationStateAsync();
            string userId = pelvevanCookieService.GetUserId(authState);
            // For example, user ID 42 gives the cookie name Preference:42.
            string cookieName = "Preference:" + userId;
            string jsonCookie = await jsHandler.GetCookie(cookieName);
            // A missing or empty cookie leaves the current preferences as they are.
            if (!string.IsNullOrEmpty(jsonCookie))
            {
                // Only this component's reference is replaced, and the injected instance stays
                // unchanged. This runs on every parameter update, so cookie values overwrite any
                // theme set through OnThemeChange since the last read.
                userPreferences = JsonConvert.DeserializeObject<UserPreferences>(jsonCookie);
            }
        }

        private void SaveSolution()
        {
            // Saving needs a looked-up solution. Clearing both fields hides the button on the
            // re-render that the click callback triggers.
            if (solution != null)
            {
                editorAppState.SaveSolution(solution.Configuration.ID);
                isSolutionPending = false;
                solution = null;
            }
        }

        public void Dispose()
        {
            // Removing the handlers stops the app-state events from calling toasts or
            // StateHasChanged on a disposed component.
            editoryAppState.OnSuccessNotification -= OnSuccessNotification;
            editoryAppState.OnErrorNotification -= OnErrorNotification;
            appState.OnThemeChange -= OnThemeChange;
            editorAppState.SolutionPended -= OnSolutionPended;
        }
    }
}
