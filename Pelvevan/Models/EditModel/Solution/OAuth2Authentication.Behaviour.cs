namespace Pelvevan.Models.EditModel.Solution
{
    public partial class OAuth2Authentication
    {
        /// <summary>
        /// The external sign-in providers the editor offers, with their icon and where to start
        /// registering an application. "Custom" takes its own BaseUrl and ReturnUrl.
        /// </summary>
        public static List<AuthenticatorProviderInfo> GetProvidersInfo()
        {
            return new List<AuthenticatorProviderInfo>
            {
                new AuthenticatorProviderInfo { Name = "Google", Icon = "fa-google", DocumentationLink = "https://developers.google.com/identity/protocols/oauth2" },
                new AuthenticatorProviderInfo { Name = "Microsoft", Icon = "fa-microsoft", DocumentationLink = "https://learn.microsoft.com/entra/identity-platform/quickstart-register-app" },
                new AuthenticatorProviderInfo { Name = "Facebook", Icon = "fa-facebook", DocumentationLink = "https://developers.facebook.com/docs/facebook-login/" },
                new AuthenticatorProviderInfo { Name = "GitHub", Icon = "fa-github", DocumentationLink = "https://docs.github.com/apps/oauth-apps/building-oauth-apps/creating-an-oauth-app" },
                new AuthenticatorProviderInfo { Name = "LinkedIn", Icon = "fa-linkedin", DocumentationLink = "https://learn.microsoft.com/linkedin/shared/authentication/authentication" },
                new AuthenticatorProviderInfo { Name = "Custom", Icon = "fa-openid", DocumentationLink = null },
            };
        }
    }

    /// <summary>An external sign-in provider as offered in the editor's provider list.</summary>
    public class AuthenticatorProviderInfo
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        public string DocumentationLink { get; set; }
    }
}
