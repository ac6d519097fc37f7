/*
 * Exercises sign-in and solution lookup in the Blazor layer, using the program's real service
 * registrations inside a bUnit context. Each test instance gets its own temporary application and
 * a fresh context. The context's central store is seeded with two users who share one random
 * password: a partner, and a plain user tied to the application's solution. The sign-in tests
 * render an AuthorizeView guard, fill the Login form by element id, then check both the markup and
 * the AuthenticationStateProvider. The other tests render one component each and assert on the
 * callback it raises or the model it edits.
 */
using Bunit;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Blazor.Components.User;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Blazor.Editor.Components.General.ConnectionString;
using Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.UserManagementComponents.ExtAuth;
using Pelvevan.Core;
using Pelvevan.Models.NewSolutionInputModels;
using Pelvevan.Models.EditModel.Solution;
using Xunit;

namespace Pelvevan.Tests;

/// <summary>The sign-in and the solution state of the platform's Blazor layer, rendered with bUnit.</summary>
[Collection(ApplicationCollection.Name)]
public sealed class BlazorTests : IDisposable
{
    /// <summary>
    /// The folder is created by this field initializer, so it already exists when the constructor
    /// passes app.Path to AddProgramServices.
    /// </summary>
    private readonly TestApplication app = new();
    private readonly BunitContext context = new();
    /// <summary>
    /// The password and both names are random per instance, so accounts seeded by one test don't
    /// meet those of another in the shared store.
    /// </summary>
    private readonly string password = Guid.NewGuid().ToString();
    private readonly string partnerName = "partner-" + Guid.NewGuid().ToString("N");
    private readonly string userName = "user-" + Guid.NewGuid().ToString("N");

    /// <summary>
    /// Only Users:0 gets a Partner value, and Users:1 only a solution; the refusal theory relies on
    /// that difference to pick a user who is no partner.
    /// </summary>
    public BlazorTests()
    {
        // The central store is seeded the way the program seeds it: from the host's "Central" settings.
        context.AddProgramServices(app.Path, new Dictionary<string, string>
        {
            ["Central:Users:0:UserName"] = partnerName,
            ["Central:Users:0:Password"] = password,
            ["Central:Users:0:Partner"] = "Acme-" + partnerName,
            ["Central:Users:1:UserName"] = userName,
            ["Central:Users:1:Password"] = password,
            ["Central:Users:1:Solutions:0"] = app.SolutionName,
        });
    }

    public void Dispose()
    {
        // The context is disposed first, because the services built over app.Path belong to it;
        // the folder is deleted afterwards.
        context.Dispose();
        app.Dispose();
    }

    /// <summary>The editor's guard: partner content, with the partner Login where it is not authorized.</summary>
    private IRenderedComponent<ContainerFragment> RenderPartnerGuard() => context.Render(builder =>
    {
        // AuthorizeView treats Roles as a comma-separated list and authorizes a user in either of
        // the two roles.
        builder.OpenComponent<AuthorizeView>(0);
        builder.AddAttribute(1, nameof(AuthorizeView.Roles), "Partner, PartnerOnly");
        // The authorized content writes the signed-in name into #editor, which is what the tests
        // read to see who got in.
        builder.AddAttribute(2, nameof(AuthorizeView.Authorized), (RenderFragment<AuthenticationState>)(state => b => b.AddMarkupContent(0, $"<p id=\"editor\">{state.User.Identity!.Name}</p>")));
        builder.AddAttribute(3, nameof(AuthorizeView.NotAuthorized), (RenderFragment<AuthenticationState>)(_ => b =>
        {
            // When not authorized, Login is rendered with RequirePartnerLogin set to true; the
            // theory expects a non-partner to get an error from it.
            b.OpenComponent<Login>(0);
            b.AddComponentParameter(1, nameof(Login.RequirePartnerLogin), true);
            b.CloseComponent();
        }));
        builder.CloseComponent();
    });

    /// <summary>
    /// Change raises each input's change event so the bound values are set before Submit fires the
    /// form's submit handler.
    /// </summary>
    private static void SignIn(IRenderedComponent<ContainerFragment> page, string name, string secret)
    {
        page.Find("#pelvevan-login-username").Change(name);
        page.Find("#pelvevan-login-password").Change(secret);
        page.Find("form").Submit();
    }

    /// <summary>
    /// Asks the provider resolved from the context, which is the program's because its registration
    /// is added after bUnit's. Gives false when Identity is null.
    /// </summary>
    private async Task<bool> IsAuthenticated()
        => (await context.Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync()).User.Identity?.IsAuthenticated == true;

    [Fact]
    public async Task Login_admits_a_partner_the_store_knows()
    {
        var page = RenderPartnerGuard();
        Assert.Empty(page.FindAll("#editor"));

        SignIn(page, partnerName, password);

        // Sign-in finishes asynchronously and re-renders, so the check is retried until #editor
        // shows the partner's name.
        page.WaitForAssertion(() => Assert.Equal(partnerName, page.Find("#editor").TextContent));
        Assert.True(await IsAuthenticated());
        // bUnit's NavigationManager records the last navigation, and here it must be the sign-in
        // address carrying a ticket query.
        Assert.Contains("_pelvevan/signin?ticket=", context.Services.GetRequiredService<NavigationManager>().Uri);
    }

    /// <summary>
    /// Case one is the partner with the password plus "x"; case two is the plain user with the
    /// right password. The first Fact covers a partner with the right password.
    /// </summary>
    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public async Task Login_refuses_a_wrong_password_and_a_user_who_is_no_partner(bool partner, bool rightPassword)
    {
        var page = RenderPartnerGuard();

        SignIn(page, partner ? partnerName : userName, rightPassword ? password : password + "x");

        // Any non-empty error text passes; its wording is not checked.
        page.WaitForAssertion(() => Assert.NotEmpty(page.Find(".pelvevan-login-error").TextContent));
        Assert.Empty(page.FindAll("#editor"));
        Assert.False(await IsAuthenticated());
    }

    [Fact]
    public async Task A_new_solution_whose_first_user_is_refused_is_not_validated()
    {
        // The partner is signed in and #editor is awaited before the new-solution service is used.
        var page = RenderPartnerGuard();
        SignIn(page, partnerName, password);
        page.WaitForAssertion(() => page.Find("#editor"));

        // The form does not require a password; the central store refuses a user without one.
        var input = context.Services.GetRequiredService<NewSolutionInputModel>();
        // The name and realm are random, so the unset password is the gap the test depends on.
        input.SolutionName = "New-" + Guid.NewGuid().ToString("N");
        input.Realm = "realm-" + Guid.NewGuid().ToString("N");
        input.UserName = "ann";
        var service = context.Services.GetRequiredService<INewSolutionService>();
        // A no-op progress handler is assigned before Validate is called.
        service.OnProgress = (_, _, _) => { };

        var result = await service.Validate();

        // Only SUCCESS is excluded; any other result value passes.
        Assert.NotEqual(PelvevanActionResult.PelvevanActionsResults.SUCCESS, result.Result);
    }

    [Fact]
    public void Solution_component_resolves_its_solution_from_the_id()
    {
        // The id is upper-cased, so this passes only if the lookup matches case-insensitively.
        // Assert.Same requires the very instance the application holds.
        var view = context.Render<SolutionNameView>(p => p.Add(x => x.SolutionId, app.SolutionId.ToUpperInvariant()));
        Assert.Equal(app.SolutionName, view.Markup);
        Assert.Same(app.Solution, view.Instance.Solution);

        var unknown = context.Render<SolutionNameView>(p => p.Add(x => x.SolutionId, Guid.NewGuid().ToString()));
        // A fresh GUID matches no solution, so Solution stays null and BuildRenderTree falls back
        // to "none".
        Assert.Equal("none", unknown.Markup);
    }

    [Fact]
    public void Connection_string_builder_keeps_the_sql_sign_in_of_a_string_without_integrated_security()
    {
        // Loose mode answers unconfigured JS calls with default values instead of failing the
        // render.
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        string created = null;
        var popup = context.Render<ConnectionStringBuilderPopup>(p => p
            .Add(x => x.ConnectionString, "Provider=SQLOLEDB;Data Source=srv;Initial Catalog=Sales;Integrated Security=False;User ID=ann;Password=secret;")
            .Add(x => x.OnConnectionStringCreated, (string value) => created = value));

        // Opens the dialog from its icon button and submits the form unedited; created receives
        // whatever OnConnectionStringCreated is given.
        popup.Find("button.dialog-icon").Click();
        popup.Find(".e-dialog form").Submit();

        // Worked example: the input minus "Integrated Security=False;", with User ID=ann and
        // Password=secret kept in place.
        Assert.Equal("Provider=SQLOLEDB;Data Source=srv;Initial Catalog=Sales;User ID=ann;Password=secret;", created);
    }

    [Fact]
    public void Two_external_sign_in_providers_added_through_the_dialog_stay_two()
    {
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        // The model is created here and passed in, so the assertion reads exactly what the dialog
        // wrote into it.
        var management = new PelvevanUserManagement();
        var view = context.Render<ExternalAuthComponent>(p => p.Add(x => x.PelvevanUserManagement, management));

        foreach (var identifier in new[] { "Google", "Microsoft" })
        {
            // Each pass opens the add dialog, fills the row labelled Identifier and clicks Add;
            // two passes must leave two entries.
            view.Find("button[title='Add OleDb domain']").Click();
            // The input is located by the text of its row's first cell, since no id is used.
            view.FindAll(".e-dialog tr").First(x => x.QuerySelector("td")?.TextContent.Trim() == "Identifier").QuerySelector("input")!.Change(identifier);
            view.FindAll(".e-dialog button").Single(x => x.TextContent.Trim() == "Add").Click();
        }

        // Both order and count are compared, so an overwritten or repeated first entry fails.
        Assert.Equal(new[] { "Google", "Microsoft" }, management.ExternalAuthentication.OAuthAuthentications.Select(x => x.Identifier));
    }

    /// <summary>A page that names its solution, declaring its SolutionId parameter as the editor's pages do.</summary>
    public class SolutionNameView : PelvevanSolutionComponentBase
    {
        /// <summary>
        /// Hides the base class's SolutionId with a [Parameter] of the same name; the test checks
        /// that the base still resolves Solution through it.
        /// </summary>
        [Parameter] public new string SolutionId { get; set; }

        /// <summary>
        /// Renders only the name text, so Markup equals the solution name exactly.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, Solution?.Configuration.Name ?? "none");
    }
}
