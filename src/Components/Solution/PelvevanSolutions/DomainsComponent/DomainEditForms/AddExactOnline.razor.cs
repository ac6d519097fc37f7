/*
 * Builds a form that collects an identifier, an Exact Online OAuth client-credentials
 * authorization profile and a division code, and passes the filled model to the parent through
 * ExactOnlineAdded. The markup is written by hand in BuildRenderTree. Choosing a profile runs
 * AuthorizationChanged, which resets the division state and calls LoadDivisionsAsync; that method
 * fetches divisions through ExactOnlineDivisionService to fill the combo box. The profiles and the
 * solution id come from cascading parameters, and OnParametersSet filters the profiles again on
 * every parameter update. One CancellationTokenSource is shared by loads, CancelLoad and Dispose,
 * so a newer load or disposal cancels the older one. Add checks all three fields and resets the
 * form only when every check passes.
 */
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Pelvevan.Blazor.Editor.Services;
using Pelvevan.Models.EditModel.Solution;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.DropDowns;

namespace Pelvevan.Blazor.Editor.Components.Solution.PelvevanSolutions.DomainsComponent.DomainEditForms;

public class AddExactOnline : PelvevanSolutionComponentBase, IDisposable
{
    [Inject]
    private IServiceProvider Services { get; set; }

    /// <summary>
    /// Source for the division load in progress, or null when none is running; CancelLoad cancels,
    /// disposes and clears it.
    /// </summary>
    private CancellationTokenSource loadCancellation;
    /// <summary>
    /// True while a load is awaiting; it disables the reload button.
    /// </summary>
    private bool loadingDivisions;
    private ExactOnline Domain { get; set; } = new();
    /// <summary>
    /// Data source of the division combo box: replaced by a new list after a successful load,
    /// otherwise cleared in place.
    /// </summary>
    private List<ExactOnlineDivision> divisions = new();
    /// <summary>
    /// Cascaded profiles narrowed to Exact Online OAuth client-credentials profiles, shown in the
    /// authentication dropdown.
    /// </summary>
    private IReadOnlyList<Pelvevan.Models.Authorizations.AuthorizationProfile> exactOnlineProfiles = Array.Empty<Pelvevan.Models.Authorizations.AuthorizationProfile>();
    /// <summary>
    /// An empty string means the field is valid; rendering tests each message with IsNullOrEmpty.
    /// </summary>
    private string identifierValidationMessage = "";
    private string authenticationValidationMessage = "";
    private string divisionValidationMessage = "";
    private string divisionLoadMessage = "";

    [Parameter]
    public EventCallback<ExactOnline> ExactOnlineAdded { get; set; }

    [CascadingParameter(Name = "DomainAuthorizations")]
    public Pelvevan.Models.Authorizations.SolutionAuthorizations Authorizations { get; set; }

    [CascadingParameter(Name = "DomainSolutionId")]
    public string SolutionId { get; set; }

    /// <summary>
    /// Sequence numbers are fixed per source position, and conditional blocks use their own
    /// numbers, so showing or hiding a message does not renumber the elements after it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "table");
        builder.AddAttribute(2, "class", "table table-sm table-valign-center");
        builder.OpenElement(3, "tbody");

        builder.OpenElement(4, "tr");
        builder.OpenElement(5, "td");
        builder.AddAttribute(6, "colspan", "2");
        builder.AddAttribute(7, "class", "text-nowrap");
        builder.AddContent(8, "Identifier");
        // The red asterisk appears only after the identifier has failed validation.
        if (!string.IsNullOrEmpty(identifierValidationMessage))
            builder.AddMarkupContent(9, "<strong class=\"text-danger\"> *</strong>");
        builder.CloseElement();
        builder.OpenElement(11, "td");
        builder.AddAttribute(12, "colspan", "3");
        builder.OpenComponent<SfTextBox>(13);
        builder.AddComponentParameter(14, "CssClass", string.IsNullOrEmpty(identifierValidationMessage) ? "" : "e-error");
        builder.AddComponentParameter(15, "Autocomplete", AutoComplete.Off);
        // Validates the raw text on each input event so the error clears while typing, apart from
        // the ValueChanged binding that writes Domain.Identifier.
        builder.AddComponentParameter(16, "oninput",
            EventCallback.Factory.Create<ChangeEventArgs>(this, e => ValidateIdentifier(e.Value?.ToString())));
        builder.AddComponentParameter(17, "Value", Domain.Identifier);
        builder.AddComponentParameter(18, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => Domain.Identifier = value));
        builder.AddComponentParameter(19, "ValueExpression", (Expression<Func<string>>)(() => Domain.Identifier));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Extra row under the text box, rendered only when there is an identifier error.
        if (!string.IsNullOrEmpty(identifierValidationMessage))
        {
            builder.OpenElement(20, "tr");
            builder.AddMarkupContent(21, "<td colspan=\"2\"></td>");
            builder.OpenElement(22, "td");
            builder.AddAttribute(23, "colspan", "3");
            builder.OpenElement(24, "span");
            builder.AddAttribute(25, "class", "text-danger");
            builder.AddContent(26, identifierValidationMessage);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(27, "tr");
        builder.AddMarkupContent(28, "<td colspan=\"2\">Authentication</td>");
        builder.OpenElement(29, "td");
        builder.AddAttribute(30, "colspan", "3");
        builder.OpenComponent<SfDropDownList<string, Pelvevan.Models.Authorizations.AuthorizationProfile>>(31);
        // The dropdown stores the profile's ProfileId string in Domain.AuthorizationProfileId and
        // shows its Name.
        builder.AddComponentParameter(32, "DataSource", (IEnumerable<Pelvevan.Models.Authorizations.AuthorizationProfile>)exactOnlineProfiles);
        builder.AddComponentParameter(33, "Value", Domain.AuthorizationProfileId);
        builder.AddComponentParameter(34, "Placeholder", "Select Exact Online authentication");
        builder.AddComponentParameter(35, "ShowClearButton", true);
        builder.AddAttribute(36, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropDownListFieldSettings>(37);
            content.AddComponentParameter(38, "Text", "Name");
            content.AddComponentParameter(39, "Value", "ProfileId");
            content.CloseComponent();
            content.OpenComponent<DropDownListEvents<string, Pelvevan.Models.Authorizations.AuthorizationProfile>>(41);
            // Every selection change, clearing included, goes through AuthorizationChanged; an
            // empty value makes the division load return at its first check.
            content.AddComponentParameter(42, "ValueChange",
                EventCallback.Factory.Create<ChangeEventArgs<string, Pelvevan.Models.Authorizations.AuthorizationProfile>>(this, AuthorizationChanged));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        if (!string.IsNullOrEmpty(authenticationValidationMessage))
        {
            builder.OpenElement(43, "span");
            builder.AddAttribute(44, "class", "text-danger");
            builder.AddContent(45, authenticationValidationMessage);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(47, "tr");
        builder.OpenElement(48, "td");
        builder.AddAttribute(49, "colspan", "2");
        builder.AddContent(50, "Division");
        builder.CloseElement();
        builder.OpenElement(52, "td");
        builder.AddAttribute(53, "colspan", "3");
        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "class", "d-flex align-items-center gap-2");
        builder.OpenComponent<SfComboBox<string, ExactOnlineDivision>>(56);
        builder.AddComponentParameter(57, "DataSource", (IEnumerable<ExactOnlineDivision>)divisions);
        // Custom values let the user type a division code that is not in the loaded list, the
        // fallback named in every load failure message.
        builder.AddComponentParameter(58, "AllowCustom", true);
        builder.AddComponentParameter(59, "AllowFiltering", true);
        builder.AddComponentParameter(60, "Placeholder", "Select or enter a division");
        // The division box stays disabled until a profile is selected.
        builder.AddComponentParameter(61, "Enabled", !string.IsNullOrWhiteSpace(Domain.AuthorizationProfileId));
        builder.AddComponentParameter(62, "Value", Domain.Division);
        builder.AddComponentParameter(63, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => Domain.Division = value));
        builder.AddComponentParameter(64, "ValueExpression", (Expression<Func<string>>)(() => Domain.Division));
        builder.AddAttribute(65, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<ComboBoxFieldSettings>(66);
            content.AddComponentParameter(67, "Text", "Display");
            // The chosen division's Code goes into Domain.Division, which Add later requires to
            // parse as a positive integer.
            content.AddComponentParameter(68, "Value", "Code");
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.OpenElement(70, "button");
        builder.AddAttribute(71, "class", "btn btn-outline-secondary btn-sm");
        builder.AddAttribute(72, "type", "button");
        builder.AddAttribute(73, "disabled", loadingDivisions || string.IsNullOrWhiteSpace(Domain.AuthorizationProfileId));
        builder.AddAttribute(74, "title", "Reload divisions");
        // Reload calls LoadDivisionsAsync directly, which cancels any earlier load first.
        builder.AddAttribute(75, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadDivisionsAsync));
        builder.AddMarkupContent(76, "<i class=\"fas fa-sync-alt\" aria-hidden=\"true\"></i>");
        builder.CloseElement();
        builder.CloseElement();
        if (!string.IsNullOrEmpty(divisionValidationMessage))
        {
            builder.OpenElement(77, "span");
            builder.AddAttribute(78, "class", "text-danger");
            builder.AddContent(79, divisionValidationMessage);
            builder.CloseElement();
        }
        // Status line for load progress and results, kept apart from the validation error above
        // it.
        if (!string.IsNullOrEmpty(divisionLoadMessage))
        {
            builder.OpenElement(80, "small");
            builder.AddAttribute(81, "class", "text-muted d-block");
            builder.AddAttribute(82, "role", "status");
            builder.AddContent(83, divisionLoadMessage);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "d-flex justify-content-end");
        builder.OpenElement(87, "button");
        builder.AddAttribute(88, "class", "btn btn-primary");
        builder.AddAttribute(89, "type", "button");
        builder.AddAttribute(90, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Add));
        builder.AddContent(91, "Add");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Keeps only OAuth client-credentials profiles of the Exact Online provider; a null
    /// Authorizations gives an empty list.
    /// </summary>
    protected override void OnParametersSet()
    {
        var profiles = Authorizations?.Profiles
            .Where(profile => profile.Type == Pelvevan.Models.Authorizations.AuthorizationType.OAuthClientCredentials &&
                              profile.Provider == Pelvevan.Models.Authorizations.AuthorizationProvider.ExactOnline)
            .ToList() ?? new List<Pelvevan.Models.Authorizations.AuthorizationProfile>();

        // When the filtered contents match the current list element by element, the existing list
        // instance is kept and passed again as DataSource.
        if (!profiles.SequenceEqual(exactOnlineProfiles)) exactOnlineProfiles = profiles;
    }


    /// <summary>
    /// Cancels first so a load for the old profile cannot fill divisions after the switch; the old
    /// division is dropped because it was picked for the previous profile.
    /// </summary>
    private async Task AuthorizationChanged(ChangeEventArgs<string, Pelvevan.Models.Authorizations.AuthorizationProfile> args)
    {
        CancelLoad();
        Domain.AuthorizationProfileId = args.Value;
        Domain.Division = null;
        divisions.Clear();
        divisionLoadMessage = "";
        authenticationValidationMessage = "";
        await LoadDivisionsAsync();
    }

    private async Task LoadDivisionsAsync()
    {
        // Any earlier load is cancelled and the list emptied before the checks, so an early return
        // leaves no stale divisions.
        CancelLoad();
        divisions.Clear();

        if (string.IsNullOrWhiteSpace(Domain.AuthorizationProfileId))
            return;

        // Looks the selected id up again in the cascaded profiles, with the same type and provider
        // filter that OnParametersSet uses.
        var profile = Authorizations?.Profiles.FirstOrDefault(item =>
            item.ProfileId == Domain.AuthorizationProfileId &&
            item.Type == Pelvevan.Models.Authorizations.AuthorizationType.OAuthClientCredentials &&
            item.Provider == Pelvevan.Models.Authorizations.AuthorizationProvider.ExactOnline);

        if (profile is null || string.IsNullOrWhiteSpace(SolutionId))
        {
            divisionLoadMessage = "Save an Exact Online OAuth profile before loading divisions. You can enter a division manually.";
            return;
        }

        // The profile must resolve to a regional base URL; the resolved URL is discarded here and
        // the loader receives the whole profile.
        if (!Pelvevan.Models.Authorizations.ExactOnlineEndpointResolver.TryResolveBaseUrl(profile, out _))
        {
            divisionLoadMessage = "The profile needs matching Exact Online regional authorization and token URLs. You can enter a division manually.";
            return;
        }

        // Created only after the checks pass, so early returns leave loadCancellation null as
        // CancelLoad set it.
        loadCancellation = new CancellationTokenSource();
        var cancellationToken = loadCancellation.Token;
        loadingDivisions = true;
        divisionLoadMessage = "Loading divisions…";

        try
        {
            var user = Services.GetRequiredService<Pelvevan.Services.IUserService>().GetLoggedInUser();
            // A missing logged-in user yields a null requester id, which is still passed to the
            // loader.
            string requestedByUserId = user?.LoggedInUserID.ToString();
            var loader = new ExactOnlineDivisionService(Services.GetRequiredService<Pelvevan.Services.Authorizations.OutgoingAuthorizationService>());
            var loadedDivisions = await loader.LoadAsync(SolutionId, profile, requestedByUserId, cancellationToken);
            // If a newer load or Dispose cancelled this one during the await, this throws so the
            // stale result is dropped in the OperationCanceledException handler.
            cancellationToken.ThrowIfCancellationRequested();

            // For example, three returned divisions give "3 divisions loaded."; none gives the
            // manual-entry hint.
            divisions = loadedDivisions.ToList();
            divisionLoadMessage = divisions.Count == 0
                ? "No divisions were returned. You can enter a division manually."
                : $"{divisions.Count} divisions loaded.";
        }
        catch (OperationCanceledException)
        {
        }
        catch (Pelvevan.Services.Authorizations.AuthorizationRequiredException)
        {
            // Caught before the broader handlers so a missing authorization gets its own guidance.
            divisionLoadMessage = "Authorize this Exact Online profile in Security → Authorizations, then reload divisions, or enter a division manually.";
        }
        catch (InvalidOperationException ex)
        {
            // The exception text is shown to the user with the manual-entry hint added.
            divisionLoadMessage = ex.Message + " You can enter a division manually.";
        }
        catch (Exception)
        {
            divisionLoadMessage = "Divisions could not be loaded. Authorize the profile in Security → Authorizations or enter a division manually.";
        }
        finally
        {
            // On cancellation the flag is left alone: CancelLoad already reset it, and a newer
            // load may have set it true again.
            if (!cancellationToken.IsCancellationRequested)
                loadingDivisions = false;
        }
    }

    private void CancelLoad()
    {
        // Cancels before disposing; the field is cleared so later calls never touch a disposed
        // source.
        loadCancellation?.Cancel();
        loadCancellation?.Dispose();
        loadCancellation = null;
        loadingDivisions = false;
    }

    private async Task Add()
    {
        // All three checks run on every click so every error is shown at once.
        ValidateIdentifier(Domain.Identifier);
        // Only the id and endpoint resolution are checked here, not type or provider; a null
        // Authorizations makes the comparison false and sets the message.
        authenticationValidationMessage = Authorizations?.Profiles
            .Any(profile => profile.ProfileId == Domain.AuthorizationProfileId &&
                             Pelvevan.Models.Authorizations.ExactOnlineEndpointResolver.TryResolveBaseUrl(profile, out _)) == true
            ? string.Empty
            : "Select an Exact Online OAuth profile with matching regional endpoints";
        // For example "123" passes, while "0", "-5", "abc" or null give the error.
        divisionValidationMessage = int.TryParse(Domain.Division, out int divisionNumber) && divisionNumber > 0
            ? "" : "Enter a valid division number";

        if (string.IsNullOrEmpty(identifierValidationMessage) && string.IsNullOrEmpty(authenticationValidationMessage) &&
            string.IsNullOrEmpty(divisionValidationMessage))
        {
            // The parent gets the filled instance, then a fresh model replaces it, so later edits
            // never change the object already handed over; the cleared profile id also disables
            // the division box again.
            await ExactOnlineAdded.InvokeAsync(Domain);
            Domain = new();
            divisions.Clear();
            divisionLoadMessage = "";
        }
    }

    private void ValidateIdentifier(string value)
    {
        // Whitespace-only text counts as missing.
        identifierValidationMessage = string.IsNullOrWhiteSpace(value) ? "Identifier is required" : "";
    }

    public void Dispose()
    {
        // Cancels a pending load so it does not update the component after disposal.
        CancelLoad();
    }
}
