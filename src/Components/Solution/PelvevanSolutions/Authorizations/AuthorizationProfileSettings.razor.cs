/*
 * Renders an editor for an authorization profile whose fields depend on the profile type (OAuth2,
 * API key, Basic or Bearer), building the render tree by hand instead of from markup. Each input
 * writes straight into the bound profile's nested objects through a callback. Helper methods wrap
 * each control in a column div inside its own region, so their inner sequence numbers can restart
 * at zero. Provider and grant changes go through handlers that rewrite several profile values and
 * then raise OnChanged, while the other edits only set their one value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pelvevan.Models.Authorizations;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.Authorizations
{
    public class AuthorizationProfileSettings : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Shared by every column so each input in a row takes half the width from the md
        /// breakpoint up and full width below it.
        /// </summary>
        private const string ColumnClass = "col-12 col-md-6 mb-3";

        /// <summary>
        /// Edited in place by every callback, so the parent sees changes through the same object.
        /// BuildRenderTree reads it without a null check, so it must be set before the first
        /// render.
        /// </summary>
        [Parameter] public AuthorizationProfile Profile { get; set; }
        /// <summary>
        /// Raised only by ProviderChanged and GrantChanged, not by single-field edits such as
        /// Client ID or Scopes.
        /// </summary>
        [Parameter] public EventCallback OnChanged { get; set; }

        /// <summary>
        /// Supplies the app's base URI for the read-only callback URL shown under the authorization
        /// code grant.
        /// </summary>
        [Inject] private NavigationManager Navigation { get; set; }

        /// <summary>
        /// Recomputed on every read. The Custom, MicrosoftGraph, TwitterSpace and Salesforce
        /// providers get the full grant list, and any other provider gets only the authorization
        /// code option. For example, Dropbox gets a one-item list.
        /// </summary>
        private List<AuthorizationOption<OAuth2GrantType>> AvailableGrants => Profile.Provider is AuthorizationProvider.Custom or AuthorizationProvider.MicrosoftGraph or AuthorizationProvider.TwitterSpace or AuthorizationProvider.Salesforce
            ? AuthorizationEditorOptions.Grants
            : AuthorizationEditorOptions.Grants.Where(option => option.Value == OAuth2GrantType.AuthorizationCode).ToList();

        /// <summary>
        /// Sequence numbers are fixed literals, one per call site and never reused across branches,
        /// so the renderer's diff can match frames between renders when branches appear or
        /// disappear.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "pt-3");

            if (Profile.Type == AuthorizationType.OAuth2)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "row");
                // Changing the provider goes through ProviderChanged, which applies the provider
                // preset, unlike the other selects that only set one value.
                SelectColumn(builder, 4, "Provider preset", AuthorizationEditorOptions.Providers, Profile.Provider, EventCallback.Factory.Create<AuthorizationProvider>(this, ProviderChanged));
                SelectColumn(builder, 5, "Grant type", AvailableGrants, Profile.OAuth2.GrantType, EventCallback.Factory.Create<OAuth2GrantType>(this, GrantChanged));
                builder.CloseElement();

                // Scope only matters when a user signs in through a browser redirect, so the scope
                // select and its hint appear only for the authorization code grant.
                if (Profile.OAuth2.GrantType == OAuth2GrantType.AuthorizationCode)
                {
                    builder.OpenElement(6, "div");
                    builder.AddAttribute(7, "class", "row");
                    SelectColumn(builder, 8, "Authorization scope", AuthorizationEditorOptions.Scopes, Profile.Scope, EventCallback.Factory.Create<AuthorizationScope>(this, value => Profile.Scope = value));
                    builder.CloseElement();

                    if (Profile.Scope == AuthorizationScope.User)
                        builder.AddMarkupContent(9, "<p class=\"text-muted\">Each user authorizes their own connection.</p>");
                    else
                        builder.AddMarkupContent(10, "<p class=\"text-muted\">One user authorizes a connection shared by the application.</p>");
                }

                // The notes below each depend only on the selected provider, so more than one
                // general note can show, but at most one provider note does.
                builder.AddMarkupContent(11, "<p class=\"text-muted\">Selecting a provider fills its defaults and clears the previous OAuth client credentials. You can edit the defaults below.</p>");
                if (Profile.Provider == AuthorizationProvider.MicrosoftGraph)
                    builder.AddMarkupContent(12, "<p class=\"text-muted\">For Client Credentials, replace common in the token URL with your tenant ID and use the API's .default scope.</p>");
                if (Profile.Provider == AuthorizationProvider.ExactOnline)
                    builder.AddMarkupContent(13, "<p class=\"text-muted\">The preset uses the Netherlands region. Adjust both URLs for your Exact Online region.</p>");
                if (Profile.Provider == AuthorizationProvider.Atlassian)
                    builder.AddMarkupContent(14, "<p class=\"text-muted\">Atlassian also requires an audience value and a site-specific API URL. Its token endpoint uses JSON requests, which this authorization profile currently does not support.</p>");
                if (Profile.Provider == AuthorizationProvider.Dropbox)
                    builder.AddMarkupContent(15, "<p class=\"text-muted\">Dropbox requires an offline access option on the authorization request to issue refresh tokens. Configure this in the app before relying on long-lived access.</p>");
                if (Profile.Provider == AuthorizationProvider.ServiceNow)
                    builder.AddMarkupContent(16, "<p class=\"text-muted\">Replace &lt;instance&gt; in both URLs with your ServiceNow instance host.</p>");

                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "row");
                TextBoxColumn(builder, 19, "Client ID", Profile.OAuth2.ClientId, value => Profile.OAuth2.ClientId = value, () => Profile.OAuth2.ClientId);
                // This column div is rendered even when the secret input is hidden, so the row
                // keeps its two-column layout.
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", ColumnClass);
                // Shown only when client authentication is not None. Switching to None hides the
                // input on the next render but leaves any stored ClientSecret unchanged.
                if (Profile.OAuth2.ClientAuthentication != OAuth2ClientAuthentication.None)
                    SecretInput(builder, 22, "Client secret", Profile.OAuth2.ClientSecret, value => Profile.OAuth2.ClientSecret = value);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "row");
                SelectColumn(builder, 25, "Client authentication", AuthorizationEditorOptions.ClientAuthentication, Profile.OAuth2.ClientAuthentication, EventCallback.Factory.Create<OAuth2ClientAuthentication>(this, value => Profile.OAuth2.ClientAuthentication = value));
                TextBoxColumn(builder, 26, "Token endpoint", Profile.OAuth2.TokenEndpoint, value => Profile.OAuth2.TokenEndpoint = value, () => Profile.OAuth2.TokenEndpoint);
                builder.CloseElement();

                if (Profile.OAuth2.GrantType == OAuth2GrantType.AuthorizationCode)
                {
                    builder.OpenElement(27, "div");
                    builder.AddAttribute(28, "class", "row");
                    TextBoxColumn(builder, 29, "Authorization endpoint", Profile.OAuth2.AuthorizationEndpoint, value => Profile.OAuth2.AuthorizationEndpoint = value, () => Profile.OAuth2.AuthorizationEndpoint);
                    builder.OpenElement(30, "div");
                    builder.AddAttribute(31, "class", ColumnClass);
                    // Read-only with no ValueChanged. The callback URL is derived from the base
                    // URI on every render, not stored on the profile.
                    builder.OpenComponent<SfTextBox>(32);
                    builder.AddComponentParameter(33, "Value", AuthorizationCallback.GetUri(Navigation.BaseUri));
                    builder.AddComponentParameter(34, "Readonly", true);
                    builder.AddComponentParameter(35, "Placeholder", "Callback URL");
                    builder.AddComponentParameter(36, "FloatLabelType", FloatLabelType.Always);
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.CloseElement();

                    builder.OpenElement(37, "div");
                    builder.AddAttribute(38, "class", "mb-3");
                    builder.OpenComponent<SfCheckBox<bool>>(39);
                    builder.AddComponentParameter(40, "Label", "Use PKCE (S256)");
                    builder.AddComponentParameter(41, "Checked", Profile.OAuth2.UsePkce);
                    builder.AddComponentParameter(42, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Profile.OAuth2.UsePkce = value));
                    // CheckedExpression is passed along with Checked and CheckedChanged so the
                    // checkbox can identify the bound field, as two-way bound inputs expect.
                    builder.AddComponentParameter(43, "CheckedExpression", (Expression<Func<bool>>)(() => Profile.OAuth2.UsePkce));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.OpenElement(44, "div");
                builder.AddAttribute(45, "class", "row");
                // All scopes are kept as one space-separated string. GrantChanged compares this
                // exact string when switching Graph to client credentials.
                TextBoxColumn(builder, 46, "Scopes (space-separated)", Profile.OAuth2.Scopes, value => Profile.OAuth2.Scopes = value, () => Profile.OAuth2.Scopes);
                builder.CloseElement();
            }
            else if (Profile.Type == AuthorizationType.ApiKey)
            {
                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "row");
                // The key name and placement live on Profile.ApiKey, while the key's value is
                // stored with the other credentials on AppCredentials.
                TextBoxColumn(builder, 49, "Key", Profile.ApiKey.Key, value => Profile.ApiKey.Key = value, () => Profile.ApiKey.Key);
                SelectColumn(builder, 50, "Placement", AuthorizationEditorOptions.Placements, Profile.ApiKey.Placement, EventCallback.Factory.Create<ApiKeyPlacement>(this, value => Profile.ApiKey.Placement = value));
                builder.CloseElement();

                builder.OpenElement(51, "div");
                builder.AddAttribute(52, "class", "row");
                SecretColumn(builder, 53, "Value", Profile.AppCredentials.ApiKeyValue, value => Profile.AppCredentials.ApiKeyValue = value);
                builder.CloseElement();
            }
            else if (Profile.Type == AuthorizationType.Basic)
            {
                builder.OpenElement(54, "div");
                builder.AddAttribute(55, "class", "row");
                TextBoxColumn(builder, 56, "Username", Profile.AppCredentials.Username, value => Profile.AppCredentials.Username = value, () => Profile.AppCredentials.Username);
                SecretColumn(builder, 57, "Password", Profile.AppCredentials.Password, value => Profile.AppCredentials.Password = value);
                builder.CloseElement();
            }
            else if (Profile.Type == AuthorizationType.Bearer)
            {
                builder.OpenElement(58, "div");
                builder.AddAttribute(59, "class", "row");
                SecretColumn(builder, 60, "Bearer token", Profile.AppCredentials.BearerToken, value => Profile.AppCredentials.BearerToken = value);
                builder.CloseElement();
                // The stored token is the bare value, so entering it with a "Bearer " prefix would
                // keep that prefix in BearerToken.
                builder.AddMarkupContent(61, "<p class=\"text-muted\">Enter only the token or JWT, without the Bearer prefix.</p>");
            }

            // Applies to every profile type, not just OAuth2, whenever the profile needs user
            // authorization and is scoped per user.
            if (Profile.RequiresUserAuthorization && Profile.Scope == AuthorizationScope.User)
                builder.AddMarkupContent(62, "<p class=\"text-muted\">User credentials and tokens are kept separately from this solution profile.</p>");

            // Closes the outer "pt-3" div opened at the start of the method.
            builder.CloseElement();
        }

        /// <summary>
        /// Static because the caller already builds the typed callback against this component. The
        /// region gives the helper its own sequence space, so its numbers 0 to 6 don't clash with
        /// the caller's.
        /// </summary>
        private static void SelectColumn<TValue>(RenderTreeBuilder builder, int sequence, string label, List<AuthorizationOption<TValue>> options, TValue value, EventCallback<TValue> valueChanged)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", ColumnClass);
            builder.OpenComponent<AuthorizationSelect<TValue>>(2);
            builder.AddComponentParameter(3, "Label", label);
            builder.AddComponentParameter(4, "Options", options);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", valueChanged);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// ValueExpression points at the same property that setValue writes, so the text box can
        /// identify the bound field. Both must name the same member.
        /// </summary>
        private void TextBoxColumn(RenderTreeBuilder builder, int sequence, string placeholder, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", ColumnClass);
            builder.OpenComponent<SfTextBox>(2);
            builder.AddComponentParameter(3, "Placeholder", placeholder);
            builder.AddComponentParameter(4, "FloatLabelType", FloatLabelType.Always);
            builder.AddComponentParameter(5, "Value", value);
            builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(7, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds the column div around SecretInput. The two nested regions let both helpers number
        /// their frames from zero.
        /// </summary>
        private void SecretColumn(RenderTreeBuilder builder, int sequence, string label, string value, Action<string> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", ColumnClass);
            SecretInput(builder, 2, label, value, setValue);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Called directly where the caller supplies its own column div, as for the client secret,
        /// and through SecretColumn otherwise.
        /// </summary>
        private void SecretInput(RenderTreeBuilder builder, int sequence, string label, string value, Action<string> setValue)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<AuthorizationSecretInput>(0);
            builder.AddComponentParameter(1, "Label", label);
            builder.AddComponentParameter(2, "Value", value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// All profile rewriting for a new provider is delegated to ApplyPreset. OnChanged is
        /// raised only after the preset has been applied.
        /// </summary>
        private async Task ProviderChanged(AuthorizationProvider value)
        {
            AuthorizationEditorOptions.ApplyPreset(Profile, value);
            await OnChanged.InvokeAsync();
        }

        private async Task GrantChanged(OAuth2GrantType value)
        {
            // The grant is stored before RequiresUserAuthorization is read, so that check runs
            // against the updated profile.
            Profile.OAuth2.GrantType = value;
            // When no user authorization is needed, the scope is forced to Application. The scope
            // select is hidden then, so it could not be reset from the UI.
            if (!Profile.RequiresUserAuthorization) Profile.Scope = AuthorizationScope.Application;
            // Replaces Graph values only when they still match these exact strings. For example,
            // "offline_access User.Read" becomes the .default scope, while a user-edited value
            // such as "Mail.Read" is left as is.
            if (Profile.Provider == AuthorizationProvider.MicrosoftGraph && value == OAuth2GrantType.ClientCredentials)
            {
                if (Profile.OAuth2.Scopes == "offline_access User.Read") Profile.OAuth2.Scopes = "https://graph.microsoft.com/.default";
                // Only an endpoint exactly equal to the /me URL is cleared to an empty string. Any
                // other test endpoint is kept.
                if (Profile.Test.Endpoint == "https://graph.microsoft.com/v1.0/me") Profile.Test.Endpoint = string.Empty;
            }
            // Raised once, after the grant, scope and Graph adjustments have all been made.
            await OnChanged.InvokeAsync();
        }
    }
}
