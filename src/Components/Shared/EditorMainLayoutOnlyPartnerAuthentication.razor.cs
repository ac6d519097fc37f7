/*
 * Same editor shell as EditorMainLayout, except that the login view always asks for partner login.
 * The page title, head stylesheets and role-gated content are built the same way: menu bar, routed
 * page and editor panels for Partner or PartnerOnly users. The theme comes from the per-user
 * preference cookie and from theme-change events. App-state events raise toasts, and a pend event
 * shows a save button until SaveSolution saves the pended solution. Handlers are attached in
 * OnInitialized and detached in Dispose.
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
    public class EditorMainLayoutOnlyPartnerAuthentication : LayoutComponentBase, IDisposable
    {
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

        /// <summary>
        /// Holds the solution found for the latest pend event until SaveSolution uses its
        /// configuration ID.
        /// </summary>
        private PelvevanSolution solution;

        /// <summary>
        /// Fixed sequence numbers let the renderer match frames between renders. The optional save
        /// button keeps 8 to 12, so the toast container stays at 13.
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
            // Any single listed role is enough for the Authorized branch.
            builder.AddComponentParameter(5, "Roles", "PartnerOnly, Partner");
            builder.AddComponentParameter(6, "Authorized", (RenderFragment<AuthenticationState>)(context => BuildAuthorizedContent));
            // The authentication state is ignored here, so every unauthorized user gets the same
            // login view.
            builder.AddComponentParameter(7, "NotAuthorized", (RenderFragment<AuthenticationState>)(notAuthorizedContext => BuildNotAuthorizedContent));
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
            // No toast limit is passed, so the container uses its own default.
            builder.AddComponentParameter(14, "Position", ToastPosition.BottomRight);
            builder.CloseComponent();
        }

        private void BuildHeadContent(RenderTreeBuilder head)
        {
            head.AddMarkupContent(0, "<link href=\"_content/Pelvevan.Blazor.Editor/pelvevanEditorStyle.css\" rel=\"stylesheet\">");
            // Theme Dark, or Auto with the system in dark mode, adds the dark sheets. A null
            // preference object keeps the light styles.
            if (userPreferences != null && (userPreferences.Theme == "Dark" || (userPreferences.Theme == "Auto" && userPreferences.SystemIsDarkMode)))
            {
                head.AddMarkupContent(1,
                    "<link href=\"_content/Pelvevan.Blazor.Editor/darkTheme.css\" rel=\"stylesheet\">\n" +
                    "<link href=\"_content/Pelvevan.Blazor.Editor/graphStyleDarkTheme.css\" rel=\"stylesheet\">");
            }
            // The Monaco stylesheet is added for either theme.
            head.AddMarkupContent(2, "<link href=\"_content/BlazorMonaco/lib/monaco-editor/min/vs/editor/editor.main.css\" rel=\"stylesheet\">");
        }

        private void BuildAuthorizedContent(RenderTreeBuilder content)
        {
            content.OpenComponent<MenuBar>(0);
            content.CloseComponent();

            content.OpenElement(1, "main");
            content.OpenElement(2, "article");
            content.AddAttribute(3, "class", "h-100");
            // Body is the routed page placed in this layout.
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

        private void BuildNotAuthorizedContent(RenderTreeBuilder content)
        {
            content.OpenComponent<Login>(0);
            // Partner login is always required, whether or not the user has an identity.
            content.AddComponentParameter(1, "RequirePartnerLogin", true);
            content.CloseComponent();
        }

        protected override void OnInitialized()
        {
            // Each handler added here is removed in Dispose. Keep both lists in step.
            editorAppState.OnSuccessNotification += OnSuccessNotification;
            editorAppState.OnErrorNotification += OnErrorNotification;
            appState.OnThemeChange += OnThemeChange;
            editorAppState.SolutionPended += OnSolutionPended;
        }

        protected override async Task OnParametersSetAsync()
        {
            AuthenticationState authState = await authStateProvider.GetAuthenticationStateAsync();
            string userId = pelvevanCookieService.GetUserId(authState);
            // For example, user ID 42 gives the cookie name Preference:42.
            string cookieName = "Preference:" + userId;
            string jsonCookie = await jsHandler.GetCookie(cookieName);
            if (!string.IsNullOrEmpty(jsonCookie))
            {
                // This runs on every parameter update and replaces only this component's
                // reference. A theme set through OnThemeChange is overwritten by the cookie's
                // values on the next read.
                userPreferences = JsonConvert.DeserializeObject<UserPreferences>(jsonCookie);
            }
        }

        private void SaveSolution()
        {
            // Without a looked-up solution the click does nothing. Otherwise clearing both fields
            // removes the button on the re-render after the click.
            if (solution != null)
            {
                editorAppState.SaveSolution(solution.Configuration.ID);
                isSolutionPending = false;
                solution = null;
            }
        }

        private void OnSuccessNotification(string successMessage)
        {
            toastService.ShowSuccess(successMessage);
        }

        private void OnErrorNotification(string errorMessage)
        {
            toastService.ShowError(errorMessage);
        }

        private void OnThemeChange(string theme)
        {
            // Updates the current preference object. InvokeAsync re-renders on the component's
            // dispatcher so the head links match the new theme.
            userPreferences.Theme = theme;
            InvokeAsync(StateHasChanged);
        }

        private void OnSolutionPended(string solutionName)
        {
            isSolutionPending = true;
            // A null lookup still turns the flag on, so the button shows but cannot save.
            solution = solutionService.GetSolution(solutionName);
            InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            // Detaching stops app-state events from reaching this component after disposal.
            editorAppState.OnSuccessNotification -= OnSuccessNotification;
            editorAppState.OnErrorNotification -= OnErrorNotification;
            appState.OnThemeChange -= OnThemeChange;
            editorAppState.SolutionPended -= OnSolutionPended;
        }

        private bool isSolutionPending = false;

    }
}
